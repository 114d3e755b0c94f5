/*
 * Delays a callback by playing an empty Sequence of the given length and firing the callback from
 * its OnComplete. The generic overload captures param in a closure and passes it on when the
 * interval ends.
 */
using System;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

namespace com.evnetec.minigames.util {
	public class AnimationUtil {

		public static void Invoke(float time, TweenDelegate.TweenCallback callback) {
			Sequence sequence = new Sequence(new SequenceParms()
				.Id("invoke")
				.OnComplete(callback)
			);
			sequence.AppendInterval(time);
			sequence.Play();
		}

		public static void Invoke<T>(float time, Action<T> callback, T param) {
			Sequence sequence = new Sequence(new SequenceParms()
				.Id("invoke")
				.OnComplete(delegate {
					callback(param);
				})
			);
			sequence.AppendInterval(time);
			sequence.Play();
		}
	}
}
