/*
 * Post-processing effect that pulls the camera image toward grayscale. Unity calls OnRenderImage
 * after each render. The component notifies DamageCountListener subscribers, then copies the frame
 * either unchanged or through the material, with _bwBlend set from intensity.
 */
using System;
using UniRx;
using UnityEngine;

namespace ObvaRix.Mars.Util
{
    [ExecuteInEditMode]
    public class CameraGrayscale : MonoBehaviour
    {
        public const float MinHealthForGrayscale = 250f;

        /// <summary>
        /// The Range attribute limits only the inspector slider. SetValue stores any float, and
        /// OnRenderImage clamps values above 1.
        /// </summary>
        [Range(0, 1)]
        [SerializeField]
        float intensity;

        [SerializeField]
        Material material;

        public void SetValue(float value)
        {
            intensity = value;
        }

        readonly ISubject<Unit> damageCountSubject = new Subject<Unit>();

        public IObservable<Unit> DamageCountListener { get { return damageCountSubject; } }

        void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            // Fires once per rendered frame, before the blit, whatever the intensity.
            damageCountSubject.OnNext(Unit.Default);
            if (RichNumber.IsZeroFloat(intensity))
            {
                Graphics.Blit(source, destination);
            }
            else if (intensity > 1)
            {
                // ReSharper disable once PossibleNullReferenceException
                material.SetFloat("_bwBlend", 1);
                Graphics.Blit(source, destination, material);
            }
            else
            {
                material.SetFloat("_bwBlend", intensity);
                Graphics.Blit(source, destination, material);
            }
        }
    }
}
