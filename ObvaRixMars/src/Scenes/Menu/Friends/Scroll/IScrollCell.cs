/*
 * A scroll cell exposes its RectTransform and receives data through UpdateValue.
 */
using UnityEngine;

namespace ObvaRix.Mars.Scenes.Menu.Friends.Scroll
{
    public interface IScrollCell<in T>
    {
        RectTransform RectTransform { get; }
        
        void UpdateValue(T data);
    }
}
