/*
 * Combines several weighted sub-progresses into one overall value, with one part active at a time.
 * Report feeds the active part and advances to the first unfinished part once a value reaches 1.
 * Progress is the weighted average: with weights 1 and 3 at progress 1 and 0.5, it is (1 + 1.5) /
 * 4 = 0.625.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Behaviours.Views.ProgressVisualization
{
    public class BaseCollectingProgressBehavior: MonoBehaviour, IPartingProgress
    {
        /// <summary>
        /// Each tuple holds a part's progress, its weight and its name.
        /// </summary>
        private readonly List<Tuple<BaseProgress, float, string>> partsProgress = new List<Tuple<BaseProgress, float, string>>();
        private Tuple<BaseProgress, float, string> currentPartProgress;
        private Tuple<BaseProgress, float, string> PartProgress
        {
            get
            {
                if (Equals(currentPartProgress, null))
                {
                    // Lazily picks the first part; this also happens after every part is done and
                    // the current one was set to null.
                    currentPartProgress = partsProgress.FirstOrDefault();
                }
        
                return currentPartProgress;
            }
            set => currentPartProgress = value;
        }
        private float SumWeightProgress => partsProgress.Sum(x => x.Item2);
        private float DoneWeight => partsProgress.Sum(x=>x.Item1.Progress*x.Item2);
        public float Progress => DoneWeight / SumWeightProgress;

        public void Report(float value)
        {
            if (PartProgress?.Item1 == null) return;

            PartProgress.Item1.Report(value);
            if (value >= 1)
            {
                CompleteCurrentStep();
            }
        }

        public void AddPart(float weight, string partName)
        {
            partsProgress.Add(new Tuple<BaseProgress, float, string>(new BaseProgress(), weight, partName));
        }

        public void CompleteCurrentStep()
        {
            PartProgress.Item1.Report(1);
            // Moves to the first part that is still under 1, in insertion order, not necessarily
            // the next one.
            PartProgress = partsProgress.FirstOrDefault(x => x.Item1.Progress < 1);
        }

        public void ResetProgress()
        {
            partsProgress.ForEach(x => x.Item1.Report(0));
            // Keeps the parts but restarts from the first one on next access.
            currentPartProgress = null;
        }

        public void ResetAll()
        {
            currentPartProgress = null;
            partsProgress.Clear();
        }

        public IProgress<float> GetCurretPart()
        {
            return PartProgress.Item1;
        }
    }
}
