using System;

namespace ObvaRix.Mars.Behaviours.Views.ProgressVisualization
{
    /// <summary>
    /// This is a progress made of weighted parts. Report gives the fraction within the current
    /// part.
    /// </summary>
    public interface IPartingProgress : IProgress<float>
    {
        void AddPart(float weight, string name); // Добавляет в progress часть загрузки.
        /// <summary>
        /// With five equal parts, completing one step starts the next step at 20% overall.
        /// </summary>
        void CompleteCurrentStep(); // Заполняет текущую часть. Например, если строится задание из 5 частей, то по завершению вызываем этот метод, 
//        чтобы на следующем шаге было заполнено на 20%.
        IProgress<float> GetCurretPart();
        void ResetProgress();
        void ResetAll();
    }
}
