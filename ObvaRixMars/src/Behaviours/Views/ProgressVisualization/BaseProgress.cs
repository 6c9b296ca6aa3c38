/*
 * Stores the last reported value in Progress, so it can be read back later.
 */
using System;

namespace ObvaRix.Mars.Behaviours.Views.ProgressVisualization
{
    public class BaseProgress : IProgress<float>
    {
        public virtual float Progress { get; private set; }

        public virtual void Report(float value)
        {
            Progress = value;
        }
    }
}
