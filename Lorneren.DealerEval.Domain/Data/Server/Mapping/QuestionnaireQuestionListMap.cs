/*
 * Maps the read-only entity QuestionnaireQuestionList onto the database view
 * dbo.QuestionnaireQuestionList for Entity Framework Core. Configure names the view, declares the
 * entity keyless, and gives each property its column name, SQL type, nullability and length. The
 * names come from the nested Table and Columns structs, which hold compile-time constants. Because
 * every column constant is the nameof of its property, each column name matches the property it
 * maps.
 */
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Lorneren.DealerEval.Domain.Data.Server.Mapping
{
    /// <summary>
    /// EF Core applies this configuration when the class is passed to the model builder. The
    /// settings then become part of the model for the context that uses it.
    /// </summary>
    public class QuestionnaireQuestionListMap: IEntityTypeConfiguration<QuestionnaireQuestionList>
    {
        /// <summary>
        /// The calls build up metadata on one builder, so their order among properties does not
        /// matter. Each property still has to be matched to a real column of the view.
        /// </summary>
        public void Configure(EntityTypeBuilder<QuestionnaireQuestionList> builder)
        {
            // ToView maps the entity to a view, not a table. EF Core migrations therefore do not
            // create or change this object; the view must already exist in the database.
            builder.ToView(QuestionnaireQuestionListMap.Table.Name, QuestionnaireQuestionListMap.Table.Schema);
            // A keyless entity can only be queried. EF Core does not track its instances and
            // cannot insert, update or delete them through SaveChanges, so these rows are
            // read-only from this model.
            builder.HasNoKey();
            // See: https://docs.microsoft.com/en-us/ef/core/modeling/keys?tabs=fluent-api
            builder.Property(t => t.QuestionnaireQuestionId).IsRequired().HasColumnName(Columns.QuestionnaireQuestionId).HasColumnType("uniqueidentifier");
            builder.Property(t => t.QuestionnaireId).IsRequired().HasColumnName(Columns.QuestionnaireId).HasColumnType("uniqueidentifier");
            // HasMaxLength repeats the length in the column type. Model metadata then knows the
            // limit too, so for example QuestionnaireName caps at 100 characters.
            builder.Property(t => t.QuestionnaireName).IsRequired().HasColumnName(Columns.QuestionnaireName).HasColumnType("nvarchar(100)").HasMaxLength(100);
            builder.Property(t => t.QuestionCategory).IsRequired().HasColumnName(Columns.QuestionCategory).HasColumnType("nvarchar(50)").HasMaxLength(50);
            // QuestionGroup has no IsRequired call, so it is the one text column in this group
            // that the model allows to be null.
            builder.Property(t => t.QuestionGroup).HasColumnName(Columns.QuestionGroup).HasColumnType("nvarchar(50)").HasMaxLength(50);
            builder.Property(t => t.QuestionDescription).IsRequired().HasColumnName(Columns.QuestionDescription).HasColumnType("nvarchar(200)").HasMaxLength(200);
            // The date type keeps only the calendar day. Any time of day on EffectiveDate or
            // EndDate is not kept by the column.
            builder.Property(t => t.EffectiveDate).HasColumnName(Columns.EffectiveDate).HasColumnType("date");
            builder.Property(t => t.EndDate).HasColumnName(Columns.EndDate).HasColumnType("date");
            // The bit columns map to the boolean flags IsRequired and IsPhotoRequired; both must
            // be present.
            builder.Property(t => t.IsRequired).IsRequired().HasColumnName(Columns.IsRequired).HasColumnType("bit");
            builder.Property(t => t.IsPhotoRequired).IsRequired().HasColumnName(Columns.IsPhotoRequired).HasColumnType("bit");
            // NumberOfPhotos is a required int. The four instruction columns that follow are each
            // optional text of up to 2000 characters.
            builder.Property(t => t.NumberOfPhotos).IsRequired().HasColumnName(Columns.NumberOfPhotos).HasColumnType("int");
            builder.Property(t => t.Photo1Instructions).HasColumnName(Columns.Photo1Instructions).HasColumnType("nvarchar(2000)").HasMaxLength(2000);
            builder.Property(t => t.Photo2Instructions).HasColumnName(Columns.Photo2Instructions).HasColumnType("nvarchar(2000)").HasMaxLength(2000);
            builder.Property(t => t.Photo3Instructions).HasColumnName(Columns.Photo3Instructions).HasColumnType("nvarchar(2000)").HasMaxLength(2000);
            builder.Property(t => t.Photo4Instructions).HasColumnName(Columns.Photo4Instructions).HasColumnType("nvarchar(2000)").HasMaxLength(2000);
            // FulfillmentTypeId is required, while its name column is optional, so a row can carry
            // the id with a null name.
            builder.Property(t => t.FulfillmentTypeId).IsRequired().HasColumnName(Columns.FulfillmentTypeId).HasColumnType("int");
            builder.Property(t => t.FulfillmentTypeName).HasColumnName(Columns.FulfillmentTypeName).HasColumnType("nvarchar(100)").HasMaxLength(100);
            builder.Property(t => t.QuestionStatusName).HasColumnName(Columns.QuestionStatusName).HasColumnType("nvarchar(100)").HasMaxLength(100);
            builder.Property(t => t.SortOrder).IsRequired().HasColumnName(Columns.SortOrder).HasColumnType("int");
            // The created and updated timestamps use datetime2 and must always be present.
            builder.Property(t => t.CreatedDateUtc).IsRequired().HasColumnName(Columns.CreatedDateUtc).HasColumnType("datetime2");
            builder.Property(t => t.UpdatedDateUtc).IsRequired().HasColumnName(Columns.UpdatedDateUtc).HasColumnType("datetime2");
            // DeletedDateUtc is the only optional timestamp, so a null value here is a normal case
            // when reading rows.
            builder.Property(t => t.DeletedDateUtc).HasColumnName(Columns.DeletedDateUtc).HasColumnType("datetime2");
            builder.Property(t => t.CreatedByUserAccountId).IsRequired().HasColumnName(Columns.CreatedByUserAccountId).HasColumnType("int");
            builder.Property(t => t.CreatedByEmailAddress).HasColumnName(Columns.CreatedByEmailAddress).HasColumnType("nvarchar(500)").HasMaxLength(500);
            // Name columns are nvarchar(501), one character longer than the 500 of the email
            // columns; keep both sizes in line with the view when changing them.
            builder.Property(t => t.CreatedByName).HasColumnName(Columns.CreatedByName).HasColumnType("nvarchar(501)").HasMaxLength(501);
            builder.Property(t => t.UpdatedByUserAccountId).IsRequired().HasColumnName(Columns.UpdatedByUserAccountId).HasColumnType("int");
            builder.Property(t => t.UpdatedByEmailAddress).HasColumnName(Columns.UpdatedByEmailAddress).HasColumnType("nvarchar(500)").HasMaxLength(500);
            builder.Property(t => t.UpdatedByName).HasColumnName(Columns.UpdatedByName).HasColumnType("nvarchar(501)").HasMaxLength(501);
            builder.Property(t => t.DeletedByEmailAddress).HasColumnName(Columns.DeletedByEmailAddress).HasColumnType("nvarchar(500)").HasMaxLength(500);
            builder.Property(t => t.DeletedByName).HasColumnName(Columns.DeletedByName).HasColumnType("nvarchar(501)").HasMaxLength(501);

        }

        /// <summary>
        /// A readonly struct holding only constants, used to group the schema and view name that
        /// Configure passes to ToView.
        /// </summary>
        public readonly struct Table
        {
            public const string Schema = "dbo";
            public const string Name = "QuestionnaireQuestionList";
        }

        /// <summary>
        /// Column-name constants that Configure passes to HasColumnName.
        /// </summary>
        public readonly struct Columns
        {
            /// <summary>
            /// Because nameof produces the property name, renaming a property renames its column as
            /// well. For example, changing SortOrder to Position would map it to a column named
            /// Position, which the view must then provide.
            /// </summary>
            public const string QuestionnaireQuestionId = nameof(QuestionnaireQuestionList.QuestionnaireQuestionId);
            public const string QuestionnaireId = nameof(QuestionnaireQuestionList.QuestionnaireId);
            public const string QuestionnaireName = nameof(QuestionnaireQuestionList.QuestionnaireName);
            public const string QuestionCategory = nameof(QuestionnaireQuestionList.QuestionCategory);
            public const string QuestionGroup = nameof(QuestionnaireQuestionList.QuestionGroup);
            public const string QuestionDescription = nameof(QuestionnaireQuestionList.QuestionDescription);
            public const string EffectiveDate = nameof(QuestionnaireQuestionList.EffectiveDate);
            public const string EndDate = nameof(QuestionnaireQuestionList.EndDate);
            public const string IsRequired = nameof(QuestionnaireQuestionList.IsRequired);
            public const string IsPhotoRequired = nameof(QuestionnaireQuestionList.IsPhotoRequired);
            public const string NumberOfPhotos = nameof(QuestionnaireQuestionList.NumberOfPhotos);
            public const string Photo1Instructions = nameof(QuestionnaireQuestionList.Photo1Instructions);
            public const string Photo2Instructions = nameof(QuestionnaireQuestionList.Photo2Instructions);
            public const string Photo3Instructions = nameof(QuestionnaireQuestionList.Photo3Instructions);
            public const string Photo4Instructions = nameof(QuestionnaireQuestionList.Photo4Instructions);
            public const string FulfillmentTypeId = nameof(QuestionnaireQuestionList.FulfillmentTypeId);
            public const string FulfillmentTypeName = nameof(QuestionnaireQuestionList.FulfillmentTypeName);
            public const string QuestionStatusName = nameof(QuestionnaireQuestionList.QuestionStatusName);
            public const string SortOrder = nameof(QuestionnaireQuestionList.SortOrder);
            public const string CreatedDateUtc = nameof(QuestionnaireQuestionList.CreatedDateUtc);
            public const string UpdatedDateUtc = nameof(QuestionnaireQuestionList.UpdatedDateUtc);
            public const string DeletedDateUtc = nameof(QuestionnaireQuestionList.DeletedDateUtc);
            public const string CreatedByUserAccountId = nameof(QuestionnaireQuestionList.CreatedByUserAccountId);
            public const string CreatedByEmailAddress = nameof(QuestionnaireQuestionList.CreatedByEmailAddress);
            public const string CreatedByName = nameof(QuestionnaireQuestionList.CreatedByName);
            public const string UpdatedByUserAccountId = nameof(QuestionnaireQuestionList.UpdatedByUserAccountId);
            public const string UpdatedByEmailAddress = nameof(QuestionnaireQuestionList.UpdatedByEmailAddress);
            public const string UpdatedByName = nameof(QuestionnaireQuestionList.UpdatedByName);
            public const string DeletedByEmailAddress = nameof(QuestionnaireQuestionList.DeletedByEmailAddress);
            public const string DeletedByName = nameof(QuestionnaireQuestionList.DeletedByName);
        }

    }
}
