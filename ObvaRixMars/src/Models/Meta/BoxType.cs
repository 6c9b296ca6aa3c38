namespace ObvaRix.Mars.Models.Meta
{
    /// <summary>
    /// Values follow declaration order, with None at 0. New kinds belong at the end so that stored
    /// values stay the same.
    /// </summary>
    public enum BoxType
    {
        /// <summary>
        /// Не указан.   
        /// </summary>
        None,

        /// <summary>
        /// Бронзовый ящик.
        /// </summary>
        Bronze,

        /// <summary>
        /// Серебряный ящик.
        /// </summary>
        Silver,

        /// <summary>
        /// Золотой ящик.
        /// </summary>
        Gold,

        /// <summary>
        /// Ящик с великолепными наградами (премиум 1).
        /// </summary>
        Premium1,

        /// <summary>
        /// Ящик с великолепными наградами (премиум 2).
        /// </summary>
        Premium2,

        /// <summary>
        /// Ящик с великолепными наградами (премиум 3).
        /// </summary>
        Premium3,

        /// <summary>
        /// Чемодан в стартовом наборе
        /// </summary>
        Special,
        
        /// <summary>
        /// Ящик с очечами удачи (1).
        /// </summary>
        Fortune1,
        
        /// <summary>
        /// Ящик с очечами удачи (2).
        /// </summary>
        Fortune2,
        
        /// <summary>
        /// Ящик с очечами удачи (3).
        /// </summary>
        Fortune3
    }
}
