/*
 * Wraps IPartingProgress calls so callers holding a possibly null target can skip the check. On
 * null, each call does nothing.
 */
namespace ObvaRix.Mars.Behaviours.Views.ProgressVisualization
{
    public static class PartingProgressExtentions
    {
        public static void SafeAddPart(this IPartingProgress partingProgress, float weight, string name)
        {
            if (partingProgress != null)
            {
                partingProgress.AddPart(weight, name);
            }
        }
        
        public static void SafeCompleteCurrentStep(this IPartingProgress partingProgress)
        {
            if (partingProgress != null)
            {
                partingProgress.CompleteCurrentStep();
            }
        }
        
        public static void SafeResetAll(this IPartingProgress partingProgress)
        {
            if (partingProgress != null)
            {
                partingProgress.ResetAll();
            }
        }
    }
}
