/*
 * Creates the local SQLite schema of DealerEvalClientContext, with tables for application logs,
 * dealers, notifications, questionnaires, user accounts, dealer business units and evaluations. Up
 * creates the five tables without foreign keys first. It then creates DealerBusinessUnits and
 * Evaluations, whose DealerId columns reference Dealers with cascading deletes, and adds an index
 * on each of those columns. Down drops the dependent tables before Dealers. Types follow the
 * SQLite provider's mapping: bool, int and long become INTEGER, while string, Guid, DateTime,
 * DateTimeOffset and DateOnly become TEXT.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Lorneren.DealerEval.Domain.Data.Dealer.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(DealerEvalClientContext))]
    [Migration("20240315202906_Initial")]
    public partial class Initial : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // A log row needs only a Timestamp; exception, level, properties and message text are
            // all optional. The DateTimeOffset timestamp is stored as TEXT together with its
            // offset.
            migrationBuilder.CreateTable(
                name: "ApplicationLogs",
                columns: table => new
                {
                    ApplicationLogId = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Exception = table.Column<string>(type: "TEXT", nullable: true),
                    Level = table.Column<string>(type: "TEXT", nullable: true),
                    Properties = table.Column<string>(type: "TEXT", nullable: true),
                    RenderedMessage = table.Column<string>(type: "TEXT", nullable: true),
                    Timestamp = table.Column<DateTimeOffset>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // The key is marked Autoincrement, so SQLite assigns ids on insert and never
                    // reuses the id of a deleted row.
                    table.PrimaryKey("PK_ApplicationLogs", x => x.ApplicationLogId);
                });

            // DealerId has no Autoincrement annotation, unlike the keys of the log and link
            // tables. The sales and DBM zone and district ids are required, while their matching
            // name columns are nullable. Compliance state for the DBM and DSM sides sits in
            // parallel sets of columns: status ids, display text, days to cure, compliant flags
            // and latest dates. Two photo sizes are stored inline, each with content, content
            // type, file name, id, size and URL.
            migrationBuilder.CreateTable(
                name: "Dealers",
                columns: table => new
                {
                    DealerId = table.Column<int>(type: "INTEGER", nullable: false),
                    Address = table.Column<string>(type: "TEXT", nullable: true),
                    BusinessUnitIds = table.Column<string>(type: "TEXT", nullable: true),
                    City = table.Column<string>(type: "TEXT", nullable: true),
                    DbmComplianceStatusId = table.Column<int>(type: "INTEGER", nullable: true),
                    DbmDaysToCure = table.Column<int>(type: "INTEGER", nullable: true),
                    DbmDistrictId = table.Column<int>(type: "INTEGER", nullable: false),
                    DbmDistrictName = table.Column<string>(type: "TEXT", nullable: true),
                    DbmStatusDisplay = table.Column<string>(type: "TEXT", nullable: true),
                    DbmZoneId = table.Column<int>(type: "INTEGER", nullable: false),
                    DbmZoneName = table.Column<string>(type: "TEXT", nullable: true),
                    DealerComplianceStatusId = table.Column<int>(type: "INTEGER", nullable: true),
                    DealerName = table.Column<string>(type: "TEXT", nullable: true),
                    DealerNumber = table.Column<string>(type: "TEXT", nullable: true),
                    DealerStatusDisplay = table.Column<string>(type: "TEXT", nullable: true),
                    DsmComplianceStatusId = table.Column<int>(type: "INTEGER", nullable: true),
                    DsmDaysToCure = table.Column<int>(type: "INTEGER", nullable: true),
                    DsmStatusDisplay = table.Column<string>(type: "TEXT", nullable: true),
                    EmailAddress = table.Column<string>(type: "TEXT", nullable: true),
                    IsDbmCompliant = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsDsmCompliant = table.Column<bool>(type: "INTEGER", nullable: false),
                    LatestCompliantDbmEvaluationDateUtc = table.Column<DateTime>(type: "TEXT", nullable: true),
                    LatestCompliantDsmEvaluationDateUtc = table.Column<DateTime>(type: "TEXT", nullable: true),
                    LatestDbmCompletedDateUtc = table.Column<DateTime>(type: "TEXT", nullable: true),
                    LatestDbmEvaluationStatusDateUtc = table.Column<DateTime>(type: "TEXT", nullable: true),
                    LatestDsmCompletedDateUtc = table.Column<DateTime>(type: "TEXT", nullable: true),
                    LatestDsmEvaluationStatusDateUtc = table.Column<DateTime>(type: "TEXT", nullable: true),
                    LatestNotCompliantDbmEvaluationDateUtc = table.Column<DateTime>(type: "TEXT", nullable: true),
                    LatestNotCompliantDsmEvaluationDateUtc = table.Column<DateTime>(type: "TEXT", nullable: true),
                    Level = table.Column<int>(type: "INTEGER", nullable: true),
                    PhoneNumber = table.Column<string>(type: "TEXT", nullable: true),
                    PhotoLargeContent = table.Column<string>(type: "TEXT", nullable: true),
                    PhotoLargeContentType = table.Column<string>(type: "TEXT", nullable: true),
                    PhotoLargeFileName = table.Column<string>(type: "TEXT", nullable: true),
                    PhotoLargeId = table.Column<Guid>(type: "TEXT", nullable: true),
                    PhotoLargeSize = table.Column<long>(type: "INTEGER", nullable: true),
                    PhotoLargeUrl = table.Column<string>(type: "TEXT", nullable: true),
                    PhotoSmallContent = table.Column<string>(type: "TEXT", nullable: true),
                    PhotoSmallContentType = table.Column<string>(type: "TEXT", nullable: true),
                    PhotoSmallFileName = table.Column<string>(type: "TEXT", nullable: true),
                    PhotoSmallId = table.Column<Guid>(type: "TEXT", nullable: true),
                    PhotoSmallSize = table.Column<long>(type: "INTEGER", nullable: true),
                    PhotoSmallUrl = table.Column<string>(type: "TEXT", nullable: true),
                    PostalCode = table.Column<string>(type: "TEXT", nullable: true),
                    PrincipalName = table.Column<string>(type: "TEXT", nullable: true),
                    SalesDistrictId = table.Column<int>(type: "INTEGER", nullable: false),
                    SalesDistrictName = table.Column<string>(type: "TEXT", nullable: true),
                    SalesZoneId = table.Column<int>(type: "INTEGER", nullable: false),
                    SalesZoneName = table.Column<string>(type: "TEXT", nullable: true),
                    State = table.Column<string>(type: "TEXT", nullable: true),
                    UpdatedDateUtc = table.Column<DateTime>(type: "TEXT", nullable: true),
                    UploadedDateUtc = table.Column<DateTime>(type: "TEXT", nullable: true),
                    Url = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // PK_Dealers is the target of both foreign keys created below.
                    table.PrimaryKey("PK_Dealers", x => x.DealerId);
                });

            // A notification needs a business unit id, a severity id, and both a start and an end
            // date; only Message may be null. The DateOnly values are stored as TEXT.
            // BusinessUnitId has no foreign key, because this schema has no business unit table.
            migrationBuilder.CreateTable(
                name: "Notifications",
                columns: table => new
                {
                    NotificationId = table.Column<int>(type: "INTEGER", nullable: false),
                    BusinessUnitId = table.Column<int>(type: "INTEGER", nullable: false),
                    EndDateUtc = table.Column<DateOnly>(type: "TEXT", nullable: false),
                    IsNew = table.Column<bool>(type: "INTEGER", nullable: false),
                    Message = table.Column<string>(type: "TEXT", nullable: true),
                    NotificationSeverityId = table.Column<int>(type: "INTEGER", nullable: false),
                    StartDateUtc = table.Column<DateOnly>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Notifications", x => x.NotificationId);
                });

            // Questionnaire keys are Guids stored as TEXT. All questions sit in the single
            // Questions column, and the creator and last updater are kept as name and e-mail text
            // rather than as references to UserAccounts.
            migrationBuilder.CreateTable(
                name: "Questionnaires",
                columns: table => new
                {
                    QuestionnaireId = table.Column<Guid>(type: "TEXT", nullable: false),
                    BusinessUnitId = table.Column<int>(type: "INTEGER", nullable: false),
                    BusinessUnitName = table.Column<string>(type: "TEXT", nullable: true),
                    CreatedByEmailAddress = table.Column<string>(type: "TEXT", nullable: true),
                    CreatedByName = table.Column<string>(type: "TEXT", nullable: true),
                    CreatedDateUtc = table.Column<DateTime>(type: "TEXT", nullable: false),
                    Level = table.Column<int>(type: "INTEGER", nullable: false),
                    QuestionnaireName = table.Column<string>(type: "TEXT", nullable: true),
                    RoleId = table.Column<int>(type: "INTEGER", nullable: false),
                    RoleName = table.Column<string>(type: "TEXT", nullable: true),
                    UpdatedByEmailAddress = table.Column<string>(type: "TEXT", nullable: true),
                    UpdatedByName = table.Column<string>(type: "TEXT", nullable: true),
                    UpdatedDateUtc = table.Column<DateTime>(type: "TEXT", nullable: false),
                    Questions = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Questionnaires", x => x.QuestionnaireId);
                });

            // A user account holds a single nullable ZoneId and DistrictId, as well as ZoneIds,
            // DistrictIds, DealerIds and BusinessUnitIds as text. EffectiveRoleId and
            // LastLoginDateUtc are required, while Level, LastSyncDateUtc and Auth0Id may be null.
            // No other table in this schema references UserAccounts.
            migrationBuilder.CreateTable(
                name: "UserAccounts",
                columns: table => new
                {
                    UserAccountId = table.Column<int>(type: "INTEGER", nullable: false),
                    Auth0Id = table.Column<string>(type: "TEXT", nullable: true),
                    BusinessUnitIds = table.Column<string>(type: "TEXT", nullable: true),
                    Claims = table.Column<string>(type: "TEXT", nullable: true),
                    DealerIds = table.Column<string>(type: "TEXT", nullable: true),
                    DistrictId = table.Column<int>(type: "INTEGER", nullable: true),
                    DistrictIds = table.Column<string>(type: "TEXT", nullable: true),
                    EffectiveRoleId = table.Column<int>(type: "INTEGER", nullable: false),
                    EmailAddress = table.Column<string>(type: "TEXT", nullable: true),
                    FirstName = table.Column<string>(type: "TEXT", nullable: true),
                    IsActive = table.Column<bool>(type: "INTEGER", nullable: false),
                    LastLoginDateUtc = table.Column<DateTime>(type: "TEXT", nullable: false),
                    LastName = table.Column<string>(type: "TEXT", nullable: true),
                    LastSyncDateUtc = table.Column<DateTime>(type: "TEXT", nullable: true),
                    Level = table.Column<int>(type: "INTEGER", nullable: true),
                    ZoneId = table.Column<int>(type: "INTEGER", nullable: true),
                    ZoneIds = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // UserAccountId, like DealerId and NotificationId, has no Autoincrement
                    // annotation.
                    table.PrimaryKey("PK_UserAccounts", x => x.UserAccountId);
                });

            // Each row links one dealer to one business unit. The key is an autoincrement
            // surrogate, not the DealerId and BusinessUnitId pair.
            migrationBuilder.CreateTable(
                name: "DealerBusinessUnits",
                columns: table => new
                {
                    DealerBusinessUnitId = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    DealerId = table.Column<int>(type: "INTEGER", nullable: false),
                    BusinessUnitId = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_DealerBusinessUnits", x => x.DealerBusinessUnitId);
                    // With Cascade, deleting a dealer also deletes its business unit links
                    // whenever SQLite foreign key enforcement is on.
                    table.ForeignKey(
                        name: "FK_DealerBusinessUnits_Dealers_DealerId",
                        column: x => x.DealerId,
                        principalTable: "Dealers",
                        principalColumn: "DealerId",
                        onDelete: ReferentialAction.Cascade);
                });

            // An evaluation keeps the questionnaire's id, name, level, role and business unit in
            // its own columns and has no foreign key to Questionnaires. The creator is stored as
            // an Auth0 id, an e-mail and names. CompletedDateUtc and UploadedDateUtc may be null,
            // while CreatedDateUtc and LastEvaluationStatusDateUtc are required. Answers and
            // EvaluationHistories are single TEXT columns.
            migrationBuilder.CreateTable(
                name: "Evaluations",
                columns: table => new
                {
                    EvaluationId = table.Column<Guid>(type: "TEXT", nullable: false),
                    DealerId = table.Column<int>(type: "INTEGER", nullable: false),
                    CompletedDateUtc = table.Column<DateTime>(type: "TEXT", nullable: true),
                    CreatedByAuth0Id = table.Column<string>(type: "TEXT", nullable: true),
                    CreatedByEmailAddress = table.Column<string>(type: "TEXT", nullable: true),
                    CreatedByFirstName = table.Column<string>(type: "TEXT", nullable: true),
                    CreatedByLastName = table.Column<string>(type: "TEXT", nullable: true),
                    CreatedDateUtc = table.Column<DateTime>(type: "TEXT", nullable: false),
                    CreatedOnLocalDevice = table.Column<bool>(type: "INTEGER", nullable: false),
                    EvaluationStatusId = table.Column<int>(type: "INTEGER", nullable: false),
                    EvaluationTypeId = table.Column<int>(type: "INTEGER", nullable: false),
                    IsNew = table.Column<bool>(type: "INTEGER", nullable: false),
                    LastEvaluationStatusDateUtc = table.Column<DateTime>(type: "TEXT", nullable: false),
                    QuestionnaireBusinessUnitId = table.Column<int>(type: "INTEGER", nullable: false),
                    QuestionnaireId = table.Column<Guid>(type: "TEXT", nullable: false),
                    QuestionnaireLevel = table.Column<int>(type: "INTEGER", nullable: false),
                    QuestionnaireName = table.Column<string>(type: "TEXT", nullable: true),
                    QuestionnaireRoleId = table.Column<int>(type: "INTEGER", nullable: false),
                    UploadedDateUtc = table.Column<DateTime>(type: "TEXT", nullable: true),
                    Answers = table.Column<string>(type: "TEXT", nullable: true),
                    EvaluationHistories = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Evaluations", x => x.EvaluationId);
                    // With Cascade, deleting a dealer also deletes its evaluations, including rows
                    // whose UploadedDateUtc is still null.
                    table.ForeignKey(
                        name: "FK_Evaluations_Dealers_DealerId",
                        column: x => x.DealerId,
                        principalTable: "Dealers",
                        principalColumn: "DealerId",
                        onDelete: ReferentialAction.Cascade);
                });

            // SQLite does not index foreign key columns by itself. This index serves lookups by
            // dealer and the cascading deletes from Dealers.
            migrationBuilder.CreateIndex(
                name: "IX_DealerBusinessUnits_DealerId",
                table: "DealerBusinessUnits",
                column: "DealerId");

            // Serves the same purpose for Evaluations: it finds a dealer's evaluations and
            // supports cascading from Dealers.
            migrationBuilder.CreateIndex(
                name: "IX_Evaluations_DealerId",
                table: "Evaluations",
                column: "DealerId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down removes every table Up created. ApplicationLogs and the two tables that
            // reference Dealers are dropped before Dealers itself.
            migrationBuilder.DropTable(
                name: "ApplicationLogs");

            migrationBuilder.DropTable(
                name: "DealerBusinessUnits");

            migrationBuilder.DropTable(
                name: "Evaluations");

            migrationBuilder.DropTable(
                name: "Notifications");

            migrationBuilder.DropTable(
                name: "Questionnaires");

            migrationBuilder.DropTable(
                name: "UserAccounts");

            // Dealers goes last because DealerBusinessUnits and Evaluations held foreign keys to
            // it.
            migrationBuilder.DropTable(
                name: "Dealers");
        }
    }
}
