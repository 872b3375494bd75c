// Stand-in for DOTween (DG.Tweening): the shortcut extensions the game calls, each a real tween from the current value.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static float Lerp(float a, float b, float p)
        {
            return a + (b - a) * p;
        }

        static Vector3 Lerp(Vector3 a, Vector3 b, float p)
        {
            return new Vector3(Lerp(a.x, b.x, p), Lerp(a.y, b.y, p), Lerp(a.z, b.z, p));
        }

        static Color Lerp(Color a, Color b, float p)
        {
            return new Color(Lerp(a.r, b.r, p), Lerp(a.g, b.g, p), Lerp(a.b, b.b, p), Lerp(a.a, b.a, p));
        }

        static Color WithAlpha(Color c, float a)
        {
            c.a = a;
            return c;
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.To(t, duration, () =>
            {
                Vector3 from = t.localScale;
                return p => t.localScale = Lerp(from, endValue, p);
            });
        }

        public static Tweener DOScaleY(this Transform t, float endValue, float duration)
        {
            return DOTween.To(t, duration, () =>
            {
                float from = t.localScale.y;
                return p =>
                {
                    Vector3 v = t.localScale;
                    v.y = Lerp(from, endValue, p);
                    t.localScale = v;
                };
            });
        }

        public static Tweener DOMoveX(this Transform t, float endValue, float duration)
        {
            return DOTween.To(t, duration, () =>
            {
                float from = t.position.x;
                return p =>
                {
                    Vector3 v = t.position;
                    v.x = Lerp(from, endValue, p);
                    t.position = v;
                };
            });
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.To(t, duration, () =>
            {
                Vector3 from = t.localPosition;
                return p => t.localPosition = Lerp(from, endValue, p);
            });
        }

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration)
        {
            return DOTween.To(t, duration, () =>
            {
                float from = t.localPosition.x;
                return p =>
                {
                    Vector3 v = t.localPosition;
                    v.x = Lerp(from, endValue, p);
                    t.localPosition = v;
                };
            });
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
        {
            return DOTween.To(t, duration, () =>
            {
                float from = t.localPosition.y;
                return p =>
                {
                    Vector3 v = t.localPosition;
                    v.y = Lerp(from, endValue, p);
                    t.localPosition = v;
                };
            });
        }

        // Jumps to a random offset within strength about vibrato times a second, shrinking to nothing
        // by the end (fadeOut); randomness (degrees) is not used. Ends back at the start position.
        public static Tweener DOShakePosition(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            return DOTween.To(t, duration, () =>
            {
                Vector3 from = t.localPosition;
                int shake = -1;
                return p =>
                {
                    int k = (int)(p * duration * vibrato);
                    if (p >= 1)
                    {
                        t.localPosition = from;
                    }
                    else if (k != shake)
                    {
                        shake = k;
                        float f = fadeOut ? 1 - p : 1;
                        Vector3 o = new Vector3(Random.Range(-1f, 1f) * strength.x, Random.Range(-1f, 1f) * strength.y, Random.Range(-1f, 1f) * strength.z) * f;
                        if (snapping)
                        {
                            // Only the offset is rounded, so a start position with fractions stays
                            // off whole numbers, unlike DOTween, whose snapping rounds the
                            // resulting values to integers.
                            o = new Vector3((float)System.Math.Round(o.x), (float)System.Math.Round(o.y), (float)System.Math.Round(o.z));
                        }
                        t.localPosition = from + o;
                    }
                };
            }).SetEase(Ease.Linear);
        }

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration)
        {
            return DOTween.To(t, duration, () =>
            {
                Vector2 from = t.anchoredPosition;
                return p => t.anchoredPosition = new Vector2(Lerp(from.x, endValue.x, p), Lerp(from.y, endValue.y, p));
            });
        }

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration)
        {
            return DOTween.To(g, duration, () =>
            {
                float from = g.alpha;
                return p => g.alpha = Lerp(from, endValue, p);
            });
        }

        public static Tweener DOFade(this Graphic g, float endValue, float duration)
        {
            return DOTween.To(g, duration, () =>
            {
                float from = g.color.a;
                return p => g.color = WithAlpha(g.color, Lerp(from, endValue, p));
            });
        }

        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration)
        {
            return DOTween.To(r, duration, () =>
            {
                float from = r.color.a;
                return p => r.color = WithAlpha(r.color, Lerp(from, endValue, p));
            });
        }

        public static Tweener DOFade(this AudioSource a, float endValue, float duration)
        {
            return DOTween.To(a, duration, () =>
            {
                float from = a.volume;
                return p => a.volume = Lerp(from, endValue, p);
            });
        }

        public static Tweener DOColor(this SpriteRenderer r, Color endValue, float duration)
        {
            return DOTween.To(r, duration, () =>
            {
                Color from = r.color;
                return p => r.color = Lerp(from, endValue, p);
            });
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }
}
