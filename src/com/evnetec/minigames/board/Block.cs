/*
 * A single board tile whose boolean side chooses its sprite color from the shared Options front
 * and back colors. SetSide builds a flip animation but does not play it; the caller inserts it
 * into its own sequence. The color switch, a small scale bump, a 180° Y rotation and an outward
 * nudge all run in parallel. When the animation completes, the transform is restored to its
 * resting state.
 */
using com.evnetec.minigames.core;
using Holoville.HOTween;
using UnityEngine;

namespace com.evnetec.minigames.board {
    [RequireComponent(typeof(SpriteRenderer))]
    public class Block : MonoBehaviour {
        /// <summary>
        /// Delay before the color switch, a little after the flip begins.
        /// </summary>
        private const float ChangeSideDelay = 0.035f;
        private const float ScaleTime = 0.15f;
        private const EaseType GrowEase = EaseType.EaseOutCubic;
        private const EaseType ShrinkEase = EaseType.EaseInCubic;

        private const float RotationTime = 0.25f;
        private const EaseType RotationEase = EaseType.EaseOutQuint;

        private const float PositionTime = 0.15f;
        private const EaseType PositionEase = EaseType.EaseOutCubic;
        private const EaseType PositionBackEase = EaseType.EaseInCubic;

        /// <summary>
        /// Z stays 1, so only the sprite's width and height grow during the flip.
        /// </summary>
        private static readonly Vector3 GrowScale = new Vector3(1.05f, 1.05f, 1);
        private static readonly Quaternion Rotation = Quaternion.Euler(0, 180, 0);

        public SpriteRenderer Renderer { get; private set; }

        /// <summary>
        /// Resting local position. Every nudge offset is added to it, and the block returns to it
        /// at the end of the flip.
        /// </summary>
        private Vector3 _position;
        private bool _side;
        private Sequence _sequence;

        /// <summary>
        /// Setting the side also recolors the sprite from Options at that moment. A block therefore
        /// picks up a changed Options color only when its side is next set.
        /// </summary>
        public bool Side {
            get { return _side; }
            set {
                _side = value;
                Renderer.color = value ? Options.BlockFrontColor : Options.BlockBackColor;
            }
        }

        /// <summary>
        /// Position is applied before it is cached, so later nudges are measured from the new spot.
        /// </summary>
        public void Init(bool side, Vector3 position) {
            transform.localPosition = position;
            _position = transform.localPosition;
            Side = side;
        }

        /// <summary>
        /// The position argument is an offset from the resting position, not a target point.
        /// </summary>
        public Sequence SetSide(bool side, Vector3 position) {
            return Animate(side, position);
        }

        [HideInInspector]
        public float __aux;
        private Sequence Animate(bool side, Vector3 position) {
            position = _position + position;
            // Raised while flipping so the nudged block draws over its neighbours. ResetAnimation
            // sets it back to 1.
            Renderer.sortingOrder = 2;

            _sequence = new Sequence(new SequenceParms()
                    .Id("turn")
                    .OnComplete(ResetAnimation));

            // The color changes 0.035 s into the flip, not at the start.
            _sequence.Insert(0, HOTween.To(this, ChangeSideDelay, new TweenParms()
                    .Prop("__aux", 1)
                    .OnComplete(delegate {
                        Side = side;
                    })));

            // Grows to 1.05 and shrinks back, 0.15 s each, 0.3 s in total.
            Sequence scaleSequence = new Sequence();
            scaleSequence.Append(
                HOTween.To(transform, ScaleTime, new TweenParms()
                        .Prop("localScale", GrowScale)
                        .Ease(GrowEase)));
            scaleSequence.Append(
                HOTween.To(transform, ScaleTime, new TweenParms()
                        .Prop("localScale", Vector3.one)
                        .Ease(ShrinkEase)));
            _sequence.Insert(0, scaleSequence);

            // The rotation goes only to 180° here. ResetAnimation snaps it back to identity, which
            // finishes the flip visually.
            Sequence rotationSequence = new Sequence();
            rotationSequence.Append(
                HOTween.To(transform, RotationTime, new TweenParms()
                        .Prop("localRotation", Rotation)
                        .Ease(RotationEase)));
            _sequence.Insert(0, rotationSequence);

            // Moves out to the offset and back, 0.15 s each.
            Sequence positionSequence = new Sequence();
            positionSequence.Append(
                HOTween.To(transform, PositionTime, new TweenParms()
                        .Prop("localPosition", position)
                        .Ease(PositionEase)));
            positionSequence.Append(
                HOTween.To(transform, PositionTime, new TweenParms()
                        .Prop("localPosition", _position)
                        .Ease(PositionBackEase)));
            _sequence.Insert(0, positionSequence);
            return _sequence;
        }

        /// <summary>
        /// Runs on completion and puts scale, rotation, position and sorting back to rest, whatever
        /// the tweens left behind.
        /// </summary>
        private void ResetAnimation() {
            transform.localScale = Vector3.one;
            transform.localRotation = Quaternion.identity;
            transform.localPosition = _position;
            Renderer.sortingOrder = 1;
        }

        /// <summary>
        /// Defaults to the front side. The renderer must be fetched before Side is set, because the
        /// setter uses it.
        /// </summary>
        private void Awake() {
            _position = transform.localPosition;
            Renderer = GetComponent<SpriteRenderer>();
            Side = true;
        }
    }
}
