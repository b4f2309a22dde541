/*
 * Brand details: display priority, dashboard and marketplace flags, image and a list of questions.
 * Questions arrive as raw JSON in QuestionsJson, which Newtonsoft skips on output. MapQuestions
 * turns that JSON into Questions, which stays null until MapQuestions runs or it is set directly.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dictionaries.Brand
{
    public class BrandDto : NameDescriptionDto
    {
        public long? ImageId { get; set; }
        public int? Priority { get; set; }
        public bool DoNotShowOnDashboard { get; set; }
        public bool ShowOnMarketplace { get; set; }
        public string ImageUrl { get; set; }
        /// <summary>
        /// JSON array with questions
        /// </summary>
        [JsonIgnore]
        public string QuestionsJson { get; set; }
        public IList<QuestionModel> Questions { get; set; }
        /// <summary>
        /// Deserialize questions from JSON
        /// </summary>
        public void MapQuestions()
        {
            // On null or empty text Questions is left as it was, so an earlier value is kept
            // rather than cleared.
            if (!string.IsNullOrEmpty(QuestionsJson))
            {
                // Malformed JSON makes Newtonsoft throw here. The JSON literal null yields a null
                // list.
                Questions = JsonConvert.DeserializeObject<IList<QuestionModel>>(QuestionsJson);
            }
        }
    }
}
