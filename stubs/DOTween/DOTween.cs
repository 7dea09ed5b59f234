// Stand-in for the DOTween animation library: the position shake that the camera uses, run by the
// engine stand-in's frames.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public class Tweener
	{
		internal Transform target;
		internal float duration, strength, elapsed;
		internal Vector3 origin;
		internal TweenCallback onComplete;

		public Tweener OnComplete(TweenCallback action)
		{
			onComplete = action;
			return this;
		}
	}

	public static class DOTween
	{
		internal static readonly List<Tweener> tweens = new List<Tweener>();
		private static TweenRunner runner;

		public static bool IsTweening(object target)
		{
			return tweens.Exists(t => ReferenceEquals(t.target, target));
		}

		internal static Tweener Add(Tweener tween)
		{
			if (runner == null)
			{
				tweens.Clear();
				runner = new GameObject("[DOTween]").AddComponent<TweenRunner>();
				Object.DontDestroyOnLoad(runner);
			}
			tweens.Add(tween);
			return tween;
		}
	}

	/// <summary>Moves each shaken transform at random within its strength, once a frame.</summary>
	internal class TweenRunner : MonoBehaviour
	{
		void Update()
		{
			foreach (Tweener t in DOTween.tweens.ToArray())
			{
				t.elapsed += Time.deltaTime;
				if (t.target == null)
				{
					DOTween.tweens.Remove(t);
				}
				else if (t.elapsed < t.duration)
				{
					float s = t.strength * (1 - t.elapsed / t.duration);
					t.target.localPosition = t.origin + new Vector3(Random.Range(-s, s), Random.Range(-s, s), Random.Range(-s, s));
				}
				else
				{
					DOTween.tweens.Remove(t);
					t.target.localPosition = t.origin;
					if (t.onComplete != null) t.onComplete();
				}
			}
		}
	}

	public static class ShortcutExtensions
	{
		/// <summary>
		/// This stub ignores vibrato and randomness and moves the transform to a new random offset
		/// every frame. DOTween itself uses vibrato for how many shakes occur and randomness for
		/// how much each shake's direction varies.
		/// </summary>
		public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90)
		{
			return DOTween.Add(new Tweener { target = target, duration = duration, strength = strength, origin = target.localPosition });
		}
	}
}
