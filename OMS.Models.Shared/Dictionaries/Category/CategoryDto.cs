/*
 * Category details: display flags, priorities, margin bounds, image, parent link and nesting
 * level, relationship type and questions. As in BrandDto, questions come in as JSON in
 * QuestionsJson, which Newtonsoft skips on output, and MapQuestions fills Questions from that
 * text.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dictionaries.Category
{
    public class CategoryDto: NameDescriptionDto
    {
        public bool DoNotShowOnPointOfSale { get; set; }
        public int? Priority { get; set; }
        /// <summary>
        /// Both margin bounds are nullable, and nothing here checks that the minimum is at or below
        /// the maximum.
        /// </summary>
        public decimal? MinMarginPercent { get; set; }
        public decimal? MaxMarginPercent { get; set; }
        public DateTime? UpdateDate { get; set; }
        public long? ImageId { get; set; }
        public long? ParentId { get; set; }
        /// <summary>
        /// Parent is itself a CategoryDto, so parents can nest. ParentId and Parent are set
        /// separately and nothing syncs them.
        /// </summary>
        public CategoryDto Parent { get; set; }
        public bool IsParent { get; set; }
        /// <summary>
        /// A plain int defaulting to 0. Nothing here derives it from Parent.
        /// </summary>
        public int NestedLevel { get; set; }
        public bool ShowInKiosk { get; set; }
        public bool ShowOnMarketplace { get; set; }
        public string ImageUrl { get; set; }
        public bool DoNotShowOnDashboard { get; set; }
        public bool DoNotShowOnCommissionReport { get; set; }
        public int? WeightPriority { get; set; }

        public OMS.Shared.Common.Enums.Dictionaries.CategoryRelationshipType CategoryRelationshipType { get; set; }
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
            // Null or empty text leaves Questions unchanged.
            if (!string.IsNullOrEmpty(QuestionsJson))
            {
                // Malformed JSON throws, and the literal null sets Questions to null.
                Questions = JsonConvert.DeserializeObject<IList<QuestionModel>>(QuestionsJson);
            }
        }
    }
}
