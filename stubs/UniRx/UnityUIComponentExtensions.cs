// Stand-in of UniRx's streams of the UI components (UniRx stand-in): the clicks of a Button and the
// changes of a Toggle, Slider or ScrollRect, from the time of subscribing (the value it has then is not
// sent).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UniRx
{
    public static class UnityUIComponentExtensions
    {
        public static IObservable<Unit> OnClickAsObservable(this Button button) => button.onClick.AsObservable();

        public static IObservable<bool> OnValueChangedAsObservable(this Toggle toggle) => toggle.onValueChanged.AsObservable();

        public static IObservable<float> OnValueChangedAsObservable(this Slider slider) => slider.onValueChanged.AsObservable();

        public static IObservable<Vector2> OnValueChangedAsObservable(this ScrollRect scrollRect) => scrollRect.onValueChanged.AsObservable();
    }
}
