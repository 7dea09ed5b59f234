/*
 * Holds the spawn points for players and items plus a center fallback, and picks a point by index,
 * uniformly or by weight. Init must run before the weighted picks because they read the totals it
 * sums. Each getter returns centerPoint when an index is out of range, an array is empty or no
 * weight is hit.
 */
using UnityEngine;

namespace Assets.Game.Scripts.TNetGame.Game
{
    [AddComponentMenu("Game/TNetGame/Game/TNetMapManager")]
    public class TNetMapManager : ExtensionMonoBehaviour
    {
        public PositionPoint[] playerBuildPoints = new PositionPoint[4];

        public PositionPoint[] itemBuildPoints = new PositionPoint[4];

        public PositionPoint centerPoint;

        /// <summary>
        /// Sum of the player point weights as of the last Init. If weights change afterwards, the
        /// total stays outdated until Init runs again.
        /// </summary>
        public int playerBuildPointsTotalWeight;

        public int itemBuildPointsTotalWeight;

        public const float SQR_MAX_BOUNDARY = 1000000;

        public void Init()
        {
            playerBuildPointsTotalWeight = 0;
            for (int i = 0; i < playerBuildPoints.Length; i++)
            {
                playerBuildPointsTotalWeight += playerBuildPoints[i].weight;
            }

            itemBuildPointsTotalWeight = 0;
            for (int i = 0; i < itemBuildPoints.Length; i++)
            {
                itemBuildPointsTotalWeight += itemBuildPoints[i].weight;
            }
        }

        public PositionPoint GetPlayerBuildPointByIndex(int index)
        {
            // TNetGameManager passes its slot minus one. Slot 1 reads index 0, and an unassigned
            // slot 0 becomes -1 and gets the center point.
            if(index <0 || index >= playerBuildPoints.Length)
            {
                return centerPoint;
            }

            return playerBuildPoints[index];
        }

        public PositionPoint RandomGetPlayerBuildPointByIndex()
        {
            if(playerBuildPoints.Length == 0)
            {
                return centerPoint;
            }

            // The integer Random.Range excludes its upper bound, so with four points the index
            // runs from 0 to 3.
            return playerBuildPoints[Random.Range(0, playerBuildPoints.Length)];
        }

        public PositionPoint RandomGetPlayerBuildPointByWeight()
        {
            // Picks r from 0 to the total, exclusive. With weights 1 and 3, r 0 gives the first
            // point and 1..3 gives the second, so each point gets as many chances as its weight.
            int r = Random.Range(0, playerBuildPointsTotalWeight);
            int tw = 0;
            for (int i = 0; i < playerBuildPoints.Length; i++)
            {
                tw += playerBuildPoints[i].weight;
                if (r < tw)
                {
                    return playerBuildPoints[i];
                }
            }

            // Reached when the total is zero: r is then 0 and is never below a running sum of 0.
            return centerPoint;
        }

        public PositionPoint GetItemBuildPointByIndex(int index)
        {
            if (index < 0 || index >= itemBuildPoints.Length)
            {
                return centerPoint;
            }

            return itemBuildPoints[index];
        }

        public PositionPoint RandomGetItemBuildPointByIndex()
        {
            if (itemBuildPoints.Length == 0)
            {
                return centerPoint;
            }

            return itemBuildPoints[Random.Range(0, itemBuildPoints.Length)];
        }

        public PositionPoint RandomGetItemBuildPointByWeight()
        {
            // Same cumulative scheme as the player pick, using the item total from Init.
            int r = Random.Range(0, itemBuildPointsTotalWeight);
            int tw = 0;
            for (int i = 0; i < itemBuildPoints.Length; i++)
            {
                tw += itemBuildPoints[i].weight;
                if (r < tw)
                {
                    return itemBuildPoints[i];
                }
            }

            return centerPoint;
        }
    }
}
