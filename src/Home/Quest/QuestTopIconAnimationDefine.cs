/*
 * Builds DOTween sequences that make a quest top icon wiggle, jump or pulse; each call creates a
 * new sequence on the given texture's transform and returns it to the caller.
 */
namespace Home.Quest
{
    using DG.Tweening;
    using UnityEngine;

    public static class QuestTopIconAnimationDefine
    {
        public static Sequence PickRandom(UITexture icon)
        {
            // The integer upper bound is exclusive, so 0, 1 and 2 are equally likely.
            int rand = UnityEngine.Random.Range(0, 3);
            switch (rand)
            {
                case 0:
                    return KataKata(icon);

                case 1:
                    return Scale(icon);

                case 2:
                    return Jump(icon);
            }

            return KataKata(icon);
        }

        /// <summary>
        /// The icon grows to 1.2 over 0.15 s while the first tilt to -10 degrees runs; six more
        /// 0.06 s tilts start after the scale ends, then it returns upright and to normal scale,
        /// about 0.66 s in all.
        /// </summary>
        public static Sequence KataKata(UITexture icon)
        {
            var rot = new Vector3(0, 0, 10);
            var time = 0.06f;
            return DOTween.Sequence()
                .Append(icon.transform.DOScale(1.2f, 0.15f))
                .Join(icon.transform.DOLocalRotate(-rot, time))
                .Append(icon.transform.DOLocalRotate(rot, time))
                .Append(icon.transform.DOLocalRotate(-rot, time))
                .Append(icon.transform.DOLocalRotate(rot, time))
                .Append(icon.transform.DOLocalRotate(-rot, time))
                .Append(icon.transform.DOLocalRotate(rot, time))
                .Append(icon.transform.DOLocalRotate(Vector3.zero, time))
                .Append(icon.transform.DOScale(1f, 0.15f))
            ;
        }

        /// <summary>
        /// Moves to local y 60 and back to 0, each half taking 0.15 s; two loops give 0.6 s.
        /// </summary>
        public static Sequence Jump(UITexture icon)
        {
            return DOTween.Sequence()
                .Append(icon.transform.DOLocalMoveY(60, 0.15f).SetEase(Ease.OutCubic))
                .Append(icon.transform.DOLocalMoveY(0, 0.15f).SetEase(Ease.InCubic))
                .SetLoops(2)
            ;
        }

        /// <summary>
        /// Grows to 1.5 in 0.3 s, holds for 0.15 s, then shrinks to 1 in 0.2 s.
        /// </summary>
        public static Sequence Scale(UITexture icon)
        {
            return DOTween.Sequence()
                .Append(icon.transform.DOScale(1.5f, 0.3f))
                .AppendInterval(0.15f)
                .Append(icon.transform.DOScale(1.0f, 0.2f))
            ;
        }
    }
}
