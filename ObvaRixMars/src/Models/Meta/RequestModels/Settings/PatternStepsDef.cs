/*
 * Holds three ten-step tables, for cards, soft and power, read from flat JSON keys such as
 * cards_step_3 and exposed as dictionaries keyed 1 to 10. Each dictionary is built from the
 * private step properties on first read and then cached, so it keeps the values that were set at
 * that moment. The private constructor leaves creation to this class and to Json.NET, which can
 * use a non-public default constructor.
 */
namespace ObvaRix.Mars.Models.Meta.RequestModels.Settings
{
    using System.Collections.Generic;

    using Newtonsoft.Json;

    public class PatternStepsDef : IJsonSerializable
    {
        private Dictionary<int, int> cardsSteps;

        private Dictionary<int, int> softSteps;

        private Dictionary<int, int> powerSteps;

        private PatternStepsDef()
        {
        }

        /// <summary>
        /// Private properties are still filled because JsonProperty marks them; a missing key
        /// leaves the step at 0.
        /// </summary>
        [JsonProperty("cards_step_1")] private int cardsStep1 { get; set; }

        [JsonProperty("cards_step_2")] private int cardsStep2 { get; set; }

        [JsonProperty("cards_step_3")] private int cardsStep3 { get; set; }

        [JsonProperty("cards_step_4")] private int cardsStep4 { get; set; }

        [JsonProperty("cards_step_5")] private int cardsStep5 { get; set; }

        [JsonProperty("cards_step_6")] private int cardsStep6 { get; set; }

        [JsonProperty("cards_step_7")] private int cardsStep7 { get; set; }

        [JsonProperty("cards_step_8")] private int cardsStep8 { get; set; }

        [JsonProperty("cards_step_9")] private int cardsStep9 { get; set; }

        [JsonProperty("cards_step_10")] private int cardsStep10 { get; set; }

        /// <summary>
        /// Built once on first access, e.g. cards_step_3 = 5 gives CardsSteps[3] = 5; keys 1 to 10
        /// always exist, so any other key throws KeyNotFoundException.
        /// </summary>
        public Dictionary<int, int> CardsSteps => cardsSteps ?? (cardsSteps = new Dictionary<int, int>
        {
            {1, cardsStep1},
            {2, cardsStep2},
            {3, cardsStep3},
            {4, cardsStep4},
            {5, cardsStep5},
            {6, cardsStep6},
            {7, cardsStep7},
            {8, cardsStep8},
            {9, cardsStep9},
            {10, cardsStep10}
        });

        /// <summary>
        /// Soft steps follow the same 1-to-10 key pattern as the card steps.
        /// </summary>
        [JsonProperty("soft_step_1")] private int softStep1 { get; set; }

        [JsonProperty("soft_step_2")] private int softStep2 { get; set; }

        [JsonProperty("soft_step_3")] private int softStep3 { get; set; }

        [JsonProperty("soft_step_4")] private int softStep4 { get; set; }

        [JsonProperty("soft_step_5")] private int softStep5 { get; set; }

        [JsonProperty("soft_step_6")] private int softStep6 { get; set; }

        [JsonProperty("soft_step_7")] private int softStep7 { get; set; }

        [JsonProperty("soft_step_8")] private int softStep8 { get; set; }

        [JsonProperty("soft_step_9")] private int softStep9 { get; set; }

        [JsonProperty("soft_step_10")] private int softStep10 { get; set; }

        /// <summary>
        /// Cached on first read like CardsSteps, with the same fixed keys 1 to 10.
        /// </summary>
        public Dictionary<int, int> SoftSteps => softSteps ?? (softSteps = new Dictionary<int, int>
        {
            {1, softStep1},
            {2, softStep2},
            {3, softStep3},
            {4, softStep4},
            {5, softStep5},
            {6, softStep6},
            {7, softStep7},
            {8, softStep8},
            {9, softStep9},
            {10, softStep10}
        });

        /// <summary>
        /// Power steps use the third set of ten keys, from power_step_1 to power_step_10.
        /// </summary>
        [JsonProperty("power_step_1")] private int powerStep1 { get; set; }

        [JsonProperty("power_step_2")] private int powerStep2 { get; set; }

        [JsonProperty("power_step_3")] private int powerStep3 { get; set; }

        [JsonProperty("power_step_4")] private int powerStep4 { get; set; }

        [JsonProperty("power_step_5")] private int powerStep5 { get; set; }

        [JsonProperty("power_step_6")] private int powerStep6 { get; set; }

        [JsonProperty("power_step_7")] private int powerStep7 { get; set; }

        [JsonProperty("power_step_8")] private int powerStep8 { get; set; }

        [JsonProperty("power_step_9")] private int powerStep9 { get; set; }

        [JsonProperty("power_step_10")] private int powerStep10 { get; set; }

        /// <summary>
        /// Cached on first read; PowerSteps[10] holds the value of power_step_10.
        /// </summary>
        public Dictionary<int, int> PowerSteps => powerSteps ?? (powerSteps = new Dictionary<int, int>
        {
            {1, powerStep1},
            {2, powerStep2},
            {3, powerStep3},
            {4, powerStep4},
            {5, powerStep5},
            {6, powerStep6},
            {7, powerStep7},
            {8, powerStep8},
            {9, powerStep9},
            {10, powerStep10}
        });
    }
}
