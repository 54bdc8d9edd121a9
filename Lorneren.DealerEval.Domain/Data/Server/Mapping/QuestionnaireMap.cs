/*
 * Configures how EF Core maps the Questionnaire entity onto the dbo.Questionnaire table. It sets
 * column names and SQL types, which columns are required, two database defaults, and seven
 * foreign-key relationships with fixed constraint names. The table is declared system-versioned,
 * so SQL Server keeps earlier row versions in a history table and EF Core can run temporal queries
 * against it. The nested Table and Columns structs repeat the same names as constants for other
 * code. Configure does not read them, so a rename must be made in both places.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Lorneren.DealerEval.Domain.Data.Server.Entities;

namespace Lorneren.DealerEval.Domain.Data.Server.Mapping
{
    public class QuestionnaireMap : IEntityTypeConfiguration<Questionnaire>
    {
        public void Configure(EntityTypeBuilder<Questionnaire> builder)
        {
            builder
                .ToTable("Questionnaire", "dbo");

            // This overload takes only a table-level action and keeps the name and schema set just
            // above; the temporal settings apply to that same table.
            builder
                .ToTable(tableBuilder =>
                {
                    tableBuilder.IsTemporal(temporalBuilder =>
                    {
                        // The history table reuses the name Questionnaire but sits in the history
                        // schema, so both tables can coexist; SQL Server writes the old version of
                        // a row there on every update or delete.
                        temporalBuilder.UseHistoryTable("Questionnaire", "history");
                        // The period columns are named by string, so they need no matching member
                        // on the entity; SQL Server fills both, and ValidToUtc on a current row
                        // holds the maximum datetime2 value.
                        temporalBuilder.HasPeriodStart("ValidFromUtc")
                            .HasColumnName("ValidFromUtc");
                        temporalBuilder.HasPeriodEnd("ValidToUtc")
                            .HasColumnName("ValidToUtc");
                    });
                });

            builder
                .HasKey(t => t.QuestionnaireId);

            builder
                .Property(t => t.QuestionnaireId)
                .HasColumnName("QuestionnaireId")
                .HasColumnType("uniqueidentifier")
                .IsRequired();

            builder
                .Property(t => t.QuestionnaireName)
                .HasColumnName("QuestionnaireName")
                .HasColumnType("nvarchar(100)")
                .HasMaxLength(100)
                .IsRequired();

            // Because a default value is set, EF Core leaves this column out of an insert when the
            // property holds the CLR default 0, so the database stores 1 instead; an explicit 0
            // cannot be inserted through EF this way.
            builder
                .Property(t => t.QuestionnaireTypeId)
                .HasColumnName("QuestionnaireTypeId")
                .HasColumnType("int")
                .HasDefaultValue(1)
                .IsRequired();

            builder
                .Property(t => t.Level)
                .HasColumnName("Level")
                .HasColumnType("int")
                .IsRequired();

            builder
                .Property(t => t.BusinessUnitId)
                .HasColumnName("BusinessUnitId")
                .HasColumnType("int")
                .IsRequired();

            builder
                .Property(t => t.RoleId)
                .HasColumnName("RoleId")
                .HasColumnType("int")
                .IsRequired();

            // Same rule as the type id: a new entity with status 0 sends no value and is stored as
            // 3, while any other value is written as given.
            builder
                .Property(t => t.QuestionnaireStatusId)
                .HasColumnName("QuestionnaireStatusId")
                .HasColumnType("int")
                .HasDefaultValue(3)
                .IsRequired();

            builder
                .Property(t => t.CreatedDateUtc)
                .HasColumnName("CreatedDateUtc")
                .HasColumnType("datetime2")
                .IsRequired();

            builder
                .Property(t => t.CreatedByUserAccountId)
                .HasColumnName("CreatedByUserAccountId")
                .HasColumnType("int")
                .IsRequired();

            builder
                .Property(t => t.UpdatedDateUtc)
                .HasColumnName("UpdatedDateUtc")
                .HasColumnType("datetime2")
                .IsRequired();

            builder
                .Property(t => t.UpdatedByUserAccountId)
                .HasColumnName("UpdatedByUserAccountId")
                .HasColumnType("int")
                .IsRequired();

            // Unlike the created and updated columns, the two deleted columns are not marked
            // required, so their nullability follows the entity's property types.
            builder
                .Property(t => t.DeletedDateUtc)
                .HasColumnName("DeletedDateUtc")
                .HasColumnType("datetime2");

            builder
                .Property(t => t.DeletedByUserAccountId)
                .HasColumnName("DeletedByUserAccountId")
                .HasColumnType("int");

            builder
                .HasOne(t => t.BusinessUnit)
                .WithMany(t => t.Questionnaires)
                .HasForeignKey(d => d.BusinessUnitId)
                .HasConstraintName("FK_Questionnaire_BusinessUnit");

            // Created, updated and deleted each link to the same user-account type, so each
            // relationship names its own inverse collection; without distinct inverses EF Core
            // could not tell the three relationships apart.
            builder
                .HasOne(t => t.CreatedByUserAccount)
                .WithMany(t => t.CreatedByQuestionnaires)
                .HasForeignKey(d => d.CreatedByUserAccountId)
                .HasConstraintName("FK_Questionnaire_CreatedByUserAccount");

            builder
                .HasOne(t => t.DeletedByUserAccount)
                .WithMany(t => t.DeletedByQuestionnaires)
                .HasForeignKey(d => d.DeletedByUserAccountId)
                .HasConstraintName("FK_Questionnaire_DeletedByUserAccount");

            builder
                .HasOne(t => t.QuestionnaireStatus)
                .WithMany(t => t.Questionnaires)
                .HasForeignKey(d => d.QuestionnaireStatusId)
                .HasConstraintName("FK_Questionnaire_QuestionnaireStatus");

            builder
                .HasOne(t => t.QuestionnaireType)
                .WithMany(t => t.Questionnaires)
                .HasForeignKey(d => d.QuestionnaireTypeId)
                .HasConstraintName("FK_Questionnaire_QuestionnaireType");

            builder
                .HasOne(t => t.Role)
                .WithMany(t => t.Questionnaires)
                .HasForeignKey(d => d.RoleId)
                .HasConstraintName("FK_Questionnaire_Role");

            builder
                .HasOne(t => t.UpdatedByUserAccount)
                .WithMany(t => t.UpdatedByQuestionnaires)
                .HasForeignKey(d => d.UpdatedByUserAccountId)
                .HasConstraintName("FK_Questionnaire_UpdatedByUserAccount");
        }

        /// <summary>
        /// Name constants for use outside the mapping; they hold the same strings passed to ToTable
        /// above but are not read by Configure.
        /// </summary>
        public readonly struct Table
        {
            public const string Schema = "dbo";

            public const string Name = "Questionnaire";
        }

        /// <summary>
        /// One constant per mapped entity column; the two period columns of the temporal table have
        /// no entry here.
        /// </summary>
        public readonly struct Columns
        {
            public const string QuestionnaireId = "QuestionnaireId";

            public const string QuestionnaireName = "QuestionnaireName";

            public const string QuestionnaireTypeId = "QuestionnaireTypeId";

            public const string Level = "Level";

            public const string BusinessUnitId = "BusinessUnitId";

            public const string RoleId = "RoleId";

            public const string QuestionnaireStatusId = "QuestionnaireStatusId";

            public const string CreatedDateUtc = "CreatedDateUtc";

            public const string CreatedByUserAccountId = "CreatedByUserAccountId";

            public const string UpdatedDateUtc = "UpdatedDateUtc";

            public const string UpdatedByUserAccountId = "UpdatedByUserAccountId";

            public const string DeletedDateUtc = "DeletedDateUtc";

            public const string DeletedByUserAccountId = "DeletedByUserAccountId";
        }
    }
}
