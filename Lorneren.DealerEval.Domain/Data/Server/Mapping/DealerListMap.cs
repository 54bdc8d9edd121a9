/*
 * Configures EF Core to read DealerList entities from the dbo.DealerList view as keyless rows,
 * binding each entity property to a named column with an explicit SQL Server type and, for text, a
 * matching maximum length. The nested Table and Columns structs expose the same schema, view and
 * column names as constants for other code. Configure writes its own string literals instead of
 * using those constants, so a renamed column must be changed in both places by hand. EF Core runs
 * Configure while it builds the model, whenever this configuration is applied.
 */
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Lorneren.DealerEval.Domain.Data.Server.Mapping
{

	/// <summary>
	/// Implements IEntityTypeConfiguration so the DealerList mapping lives outside the DbContext;
	/// the model picks it up when the configuration is applied or the assembly is scanned.
	/// </summary>
	public class DealerListMap : IEntityTypeConfiguration<DealerList>
	{
		/// <summary>
		/// Holds constants only, serving as a holder of names; its values equal the arguments that
		/// Configure passes to ToView.
		/// </summary>
		public readonly struct Table
		{
			public const string Schema = "dbo";
			public const string Name   = "DealerList";
		}

		/// <summary>
		/// Each constant's value equals its member name and the column name used in Configure, so
		/// changing a value here without changing Configure makes the two disagree.
		/// </summary>
		public readonly struct Columns
		{
			public const string DealerId                             = "DealerId";
			public const string SalesDistrictId                      = "SalesDistrictId";
			public const string SalesDistrictName                    = "SalesDistrictName";
			public const string SalesZoneId                          = "SalesZoneId";
			public const string SalesZoneName                        = "SalesZoneName";
			public const string DbmDistrictId                        = "DbmDistrictId";
			public const string DbmDistrictName                      = "DbmDistrictName";
			public const string DbmZoneId                            = "DbmZoneId";
			public const string DbmZoneName                          = "DbmZoneName";
			public const string DealerNumber                         = "DealerNumber";
			public const string DealerName                           = "DealerName";
			public const string Level                                = "Level";
			public const string Address                              = "Address";
			public const string City                                 = "City";
			public const string State                                = "State";
			public const string PostalCode                           = "PostalCode";
			public const string Url                                  = "Url";
			public const string PhotoLargeUrl                        = "PhotoLargeUrl";
			public const string PhotoSmallUrl                        = "PhotoSmallUrl";
			public const string PrincipalName                        = "PrincipalName";
			public const string EmailAddress                         = "EmailAddress";
			public const string PhoneNumber                          = "PhoneNumber";
			public const string UpdatedDateUtc                       = "UpdatedDateUtc";
			public const string LatestDbmEvaluationId                = "LatestDbmEvaluationId";
			public const string LatestDbmEvaluationStatusDateUtc     = "LatestDbmEvaluationStatusDateUtc";
			public const string LatestDbmCompletedDateUtc            = "LatestDbmCompletedDateUtc";
			public const string LatestDbmEvaluationStatusId          = "LatestDbmEvaluationStatusId";
			public const string LatestNotCompliantDbmEvaluationDateUtc = "LatestNotCompliantDbmEvaluationDateUtc";
			public const string LatestCompliantDbmEvaluationDateUtc    = "LatestCompliantDbmEvaluationDateUtc";
			public const string LatestDsmEvaluationId                = "LatestDsmEvaluationId";
			public const string LatestDsmEvaluationStatusDateUtc     = "LatestDsmEvaluationStatusDateUtc";
			public const string LatestDsmCompletedDateUtc            = "LatestDsmCompletedDateUtc";
			public const string LatestDsmEvaluationStatusId          = "LatestDsmEvaluationStatusId";
			public const string LatestNotCompliantDsmEvaluationDateUtc = "LatestNotCompliantDsmEvaluationDateUtc";
			public const string LatestCompliantDsmEvaluationDateUtc    = "LatestCompliantDsmEvaluationDateUtc";
			public const string DealerComplianceStatusId             = "DealerComplianceStatusId";
			public const string DbmComplianceStatusId                = "DbmComplianceStatusId";
			public const string DsmComplianceStatusId                = "DsmComplianceStatusId";
			public const string IsDbmCompliant                       = "IsDbmCompliant";
			public const string IsDsmCompliant                       = "IsDsmCompliant";
			public const string DbmDaysToCure                        = "DbmDaysToCure";
			public const string DsmDaysToCure                        = "DsmDaysToCure";
			public const string BusinessUnitIds                      = "BusinessUnitIds";
			public const string IsDbmMostRecentEvaluation            = "IsDbmMostRecentEvaluation";
			public const string DbmStatusDisplay                     = "DbmStatusDisplay";
			public const string DsmStatusDisplay                     = "DsmStatusDisplay";
			public const string DealerStatusDisplay                  = "DealerStatusDisplay";
		}

		public void Configure(EntityTypeBuilder<DealerList> builder)
		{
			// ToView maps the entity to a database view, not a table, so EF Core migrations do not
			// create or alter it; the view's columns must already match the names and types below.
			builder.ToView("DealerList", "dbo");
			// A keyless entity is never change-tracked and cannot be inserted, updated or deleted
			// through SaveChanges; with no key there is no identity resolution either, so two
			// identical view rows come back as two separate objects.
			builder.HasNoKey();
			
			// Only the id columns, DealerNumber, DealerName and UpdatedDateUtc are marked
			// required. Every other column is left optional, so the entity must tolerate NULL from
			// the view there.
			builder.Property(t => t.DealerId).IsRequired()
				.HasColumnName("DealerId").HasColumnType("int");
			builder.Property(t => t.SalesDistrictId).IsRequired()
				.HasColumnName("SalesDistrictId").HasColumnType("int");
			// HasColumnType fixes the SQL type, while HasMaxLength gives EF Core the length it
			// uses for parameter sizing and metadata; both carry 250 here, and a change to one
			// should be made to the other.
			builder.Property(t => t.SalesDistrictName)
				.HasColumnName("SalesDistrictName").HasColumnType("nvarchar(250)").HasMaxLength(250);
			builder.Property(t => t.SalesZoneId).IsRequired()
				.HasColumnName("SalesZoneId").HasColumnType("int");
			builder.Property(t => t.SalesZoneName)
				.HasColumnName("SalesZoneName").HasColumnType("nvarchar(100)").HasMaxLength(100);
			builder.Property(t => t.DbmDistrictId).IsRequired()
				.HasColumnName("DbmDistrictId").HasColumnType("int");
			builder.Property(t => t.DbmDistrictName)
				.HasColumnName("DbmDistrictName").HasColumnType("nvarchar(250)").HasMaxLength(250);
			builder.Property(t => t.DbmZoneId).IsRequired()
				.HasColumnName("DbmZoneId").HasColumnType("int");
			builder.Property(t => t.DbmZoneName)
				.HasColumnName("DbmZoneName").HasColumnType("nvarchar(100)").HasMaxLength(100);
			builder.Property(t => t.DealerNumber).IsRequired()
				.HasColumnName("DealerNumber").HasColumnType("nvarchar(20)").HasMaxLength(20);
			builder.Property(t => t.DealerName).IsRequired()
				.HasColumnName("DealerName").HasColumnType("nvarchar(250)").HasMaxLength(250);
			builder.Property(t => t.Level)
				.HasColumnName("Level").HasColumnType("int");
			builder.Property(t => t.Address)
				.HasColumnName("Address").HasColumnType("nvarchar(250)").HasMaxLength(250);
			builder.Property(t => t.City)
				.HasColumnName("City").HasColumnType("nvarchar(250)").HasMaxLength(250);
			// A two-character limit; a longer value fits neither the column type nor the
			// configured length.
			builder.Property(t => t.State)
				.HasColumnName("State").HasColumnType("nvarchar(2)").HasMaxLength(2);
			builder.Property(t => t.PostalCode)
				.HasColumnName("PostalCode").HasColumnType("nvarchar(20)").HasMaxLength(20);
			// All three URL columns share the same 2048-character limit.
			builder.Property(t => t.Url)
				.HasColumnName("Url").HasColumnType("nvarchar(2048)").HasMaxLength(2048);
			builder.Property(t => t.PhotoLargeUrl)
				.HasColumnName("PhotoLargeUrl").HasColumnType("nvarchar(2048)").HasMaxLength(2048);
			builder.Property(t => t.PhotoSmallUrl)
				.HasColumnName("PhotoSmallUrl").HasColumnType("nvarchar(2048)").HasMaxLength(2048);
			builder.Property(t => t.PrincipalName)
				.HasColumnName("PrincipalName").HasColumnType("nvarchar(100)").HasMaxLength(100);
			builder.Property(t => t.EmailAddress)
				.HasColumnName("EmailAddress").HasColumnType("nvarchar(250)").HasMaxLength(250);
			builder.Property(t => t.PhoneNumber)
				.HasColumnName("PhoneNumber").HasColumnType("nvarchar(20)").HasMaxLength(20);
			// The date columns below mix datetime2 and datetime. Each should follow the view's
			// actual column type: datetime is rounded to about 1/300 of a second and starts in
			// 1753, whereas datetime2 is finer and reaches back to year 1.
			builder.Property(t => t.UpdatedDateUtc).IsRequired()
				.HasColumnName("UpdatedDateUtc").HasColumnType("datetime2");
			// uniqueidentifier columns are read into Guid values; a dealer with no evaluation of
			// this kind shows up as NULL only if the property is nullable.
			builder.Property(t => t.LatestDbmEvaluationId)
				.HasColumnName("LatestDbmEvaluationId").HasColumnType("uniqueidentifier");
			builder.Property(t => t.LatestDbmEvaluationStatusDateUtc)
				.HasColumnName("LatestDbmEvaluationStatusDateUtc").HasColumnType("datetime");
			builder.Property(t => t.LatestDbmCompletedDateUtc)
				.HasColumnName("LatestDbmCompletedDateUtc").HasColumnType("datetime");
			builder.Property(t => t.LatestDbmEvaluationStatusId)
				.HasColumnName("LatestDbmEvaluationStatusId").HasColumnType("int");
			builder.Property(t => t.LatestNotCompliantDbmEvaluationDateUtc)
				.HasColumnName("LatestNotCompliantDbmEvaluationDateUtc").HasColumnType("datetime2");
			// Typed datetime, unlike its Dsm counterpart LatestCompliantDsmEvaluationDateUtc,
			// which is configured as datetime2.
			builder.Property(t => t.LatestCompliantDbmEvaluationDateUtc)
				.HasColumnName("LatestCompliantDbmEvaluationDateUtc").HasColumnType("datetime");
			// The Dsm block mirrors the Dbm block above field for field, so a column added to one
			// usually has a twin in the other.
			builder.Property(t => t.LatestDsmEvaluationId)
				.HasColumnName("LatestDsmEvaluationId").HasColumnType("uniqueidentifier");
			builder.Property(t => t.LatestDsmEvaluationStatusDateUtc)
				.HasColumnName("LatestDsmEvaluationStatusDateUtc").HasColumnType("datetime");
			builder.Property(t => t.LatestDsmCompletedDateUtc)
				.HasColumnName("LatestDsmCompletedDateUtc").HasColumnType("datetime");
			builder.Property(t => t.LatestDsmEvaluationStatusId)
				.HasColumnName("LatestDsmEvaluationStatusId").HasColumnType("int");
			builder.Property(t => t.LatestNotCompliantDsmEvaluationDateUtc)
				.HasColumnName("LatestNotCompliantDsmEvaluationDateUtc").HasColumnType("datetime2");
			builder.Property(t => t.LatestCompliantDsmEvaluationDateUtc)
				.HasColumnName("LatestCompliantDsmEvaluationDateUtc").HasColumnType("datetime2");
			// Status ids are plain ints here; nothing in this mapping converts them to an enum or
			// ties them to another entity.
			builder.Property(t => t.DealerComplianceStatusId)
				.HasColumnName("DealerComplianceStatusId").HasColumnType("int");
			builder.Property(t => t.DbmComplianceStatusId)
				.HasColumnName("DbmComplianceStatusId").HasColumnType("int");
			builder.Property(t => t.DsmComplianceStatusId)
				.HasColumnName("DsmComplianceStatusId").HasColumnType("int");
			// bit columns are read as bool values, or as null when the property is nullable and
			// the view returns NULL.
			builder.Property(t => t.IsDbmCompliant)
				.HasColumnName("IsDbmCompliant").HasColumnType("bit");
			builder.Property(t => t.IsDsmCompliant)
				.HasColumnName("IsDsmCompliant").HasColumnType("bit");
			builder.Property(t => t.DbmDaysToCure)
				.HasColumnName("DbmDaysToCure").HasColumnType("int");
			builder.Property(t => t.DsmDaysToCure)
				.HasColumnName("DsmDaysToCure").HasColumnType("int");
			// Kept as a single string of up to 4000 characters; this mapping does not split it
			// into separate ids, so any parsing happens in code that reads the entity.
			builder.Property(t => t.BusinessUnitIds)
				.HasColumnName("BusinessUnitIds").HasColumnType("nvarchar(4000)").HasMaxLength(4000);
			builder.Property(t => t.IsDbmMostRecentEvaluation)
				.HasColumnName("IsDbmMostRecentEvaluation").HasColumnType("bit");
			// The three display columns come back as ready-made text from the view, up to 4000
			// characters each, so they are read rather than computed here.
			builder.Property(t => t.DbmStatusDisplay)
				.HasColumnName("DbmStatusDisplay").HasColumnType("nvarchar(4000)").HasMaxLength(4000);
			builder.Property(t => t.DsmStatusDisplay)
				.HasColumnName("DsmStatusDisplay").HasColumnType("nvarchar(4000)").HasMaxLength(4000);
			builder.Property(t => t.DealerStatusDisplay)
				.HasColumnName("DealerStatusDisplay").HasColumnType("nvarchar(4000)").HasMaxLength(4000);
		}
	}

}
