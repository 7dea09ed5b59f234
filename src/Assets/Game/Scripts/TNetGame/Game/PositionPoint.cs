using System;
using UnityEngine;

namespace Assets.Game.Scripts.TNetGame.Game
{
    /// <summary>
    /// A spawn point: where, facing which way, and how often it is picked by weight.
    /// </summary>
    [Serializable]
    public struct PositionPoint
    {
        public Vector3 position;

        public Vector3 angle;

        public int weight;
    }
}
