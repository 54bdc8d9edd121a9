using System;
using Lorneren.DealerEval.Domain.Data.Dealer;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Lorneren.DealerEval.Domain.Data.Dealer.Migrations
{
    partial class Initial
    {
        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder.HasAnnotation("ProductVersion", "8.0.2");

            modelBuilder.Entity("Lorneren.DealerEval.Domain.Data.Dealer.Entities.ApplicationLog", b =>
                {
                    b.Property<int>("ApplicationLogId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<string>("Exception")
                        .HasColumnType("TEXT");

                    b.Property<string>("Level")
                        .HasColumnType("TEXT");

                    b.Property<string>("Properties")
                        .HasColumnType("TEXT");

                    b.Property<string>("RenderedMessage")
                        .HasColumnType("TEXT");

                    b.Property<DateTimeOffset>("Timestamp")
                        .HasColumnType("TEXT");

                    b.HasKey("ApplicationLogId");

                    b.ToTable("ApplicationLogs");
                });

            modelBuilder.Entity("Lorneren.DealerEval.Domain.Data.Dealer.Entities.Dealer", b =>
                {
                    b.Property<int>("DealerId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Address")
                        .HasColumnType("TEXT");

                    b.Property<string>("BusinessUnitIds")
                        .HasColumnType("TEXT");

                    b.Property<string>("City")
                        .HasColumnType("TEXT");

                    b.Property<int?>("DbmComplianceStatusId")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("DbmDaysToCure")
                        .HasColumnType("INTEGER");

                    b.Property<int>("DbmDistrictId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("DbmDistrictName")
                        .HasColumnType("TEXT");

                    b.Property<string>("DbmStatusDisplay")
                        .HasColumnType("TEXT");

                    b.Property<int>("DbmZoneId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("DbmZoneName")
                        .HasColumnType("TEXT");

                    b.Property<int?>("DealerComplianceStatusId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("DealerName")
                        .HasColumnType("TEXT");

                    b.Property<string>("DealerNumber")
                        .HasColumnType("TEXT");

                    b.Property<string>("DealerStatusDisplay")
                        .HasColumnType("TEXT");

                    b.Property<int?>("DsmComplianceStatusId")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("DsmDaysToCure")
                        .HasColumnType("INTEGER");

                    b.Property<string>("DsmStatusDisplay")
                        .HasColumnType("TEXT");

                    b.Property<string>("EmailAddress")
                        .HasColumnType("TEXT");

                    b.Property<bool>("IsDbmCompliant")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsDsmCompliant")
                        .HasColumnType("INTEGER");

                    b.Property<DateTime?>("LatestCompliantDbmEvaluationDateUtc")
                        .HasColumnType("TEXT");

                    b.Property<DateTime?>("LatestCompliantDsmEvaluationDateUtc")
                        .HasColumnType("TEXT");

                    b.Property<DateTime?>("LatestDbmCompletedDateUtc")
                        .HasColumnType("TEXT");

                    b.Property<DateTime?>("LatestDbmEvaluationStatusDateUtc")
                        .HasColumnType("TEXT");

                    b.Property<DateTime?>("LatestDsmCompletedDateUtc")
                        .HasColumnType("TEXT");

                    b.Property<DateTime?>("LatestDsmEvaluationStatusDateUtc")
                        .HasColumnType("TEXT");

                    b.Property<DateTime?>("LatestNotCompliantDbmEvaluationDateUtc")
                        .HasColumnType("TEXT");

                    b.Property<DateTime?>("LatestNotCompliantDsmEvaluationDateUtc")
                        .HasColumnType("TEXT");

                    b.Property<int?>("Level")
                        .HasColumnType("INTEGER");

                    b.Property<string>("PhoneNumber")
                        .HasColumnType("TEXT");

                    b.Property<string>("PhotoLargeContent")
                        .HasColumnType("TEXT");

                    b.Property<string>("PhotoLargeContentType")
                        .HasColumnType("TEXT");

                    b.Property<string>("PhotoLargeFileName")
                        .HasColumnType("TEXT");

                    b.Property<Guid?>("PhotoLargeId")
                        .HasColumnType("TEXT");

                    b.Property<long?>("PhotoLargeSize")
                        .HasColumnType("INTEGER");

                    b.Property<string>("PhotoLargeUrl")
                        .HasColumnType("TEXT");

                    b.Property<string>("PhotoSmallContent")
                        .HasColumnType("TEXT");

                    b.Property<string>("PhotoSmallContentType")
                        .HasColumnType("TEXT");

                    b.Property<string>("PhotoSmallFileName")
                        .HasColumnType("TEXT");

                    b.Property<Guid?>("PhotoSmallId")
                        .HasColumnType("TEXT");

                    b.Property<long?>("PhotoSmallSize")
                        .HasColumnType("INTEGER");

                    b.Property<string>("PhotoSmallUrl")
                        .HasColumnType("TEXT");

                    b.Property<string>("PostalCode")
                        .HasColumnType("TEXT");

                    b.Property<string>("PrincipalName")
                        .HasColumnType("TEXT");

                    b.Property<int>("SalesDistrictId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("SalesDistrictName")
                        .HasColumnType("TEXT");

                    b.Property<int>("SalesZoneId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("SalesZoneName")
                        .HasColumnType("TEXT");

                    b.Property<string>("State")
                        .HasColumnType("TEXT");

                    b.Property<DateTime?>("UpdatedDateUtc")
                        .HasColumnType("TEXT");

                    b.Property<DateTime?>("UploadedDateUtc")
                        .HasColumnType("TEXT");

                    b.Property<string>("Url")
                        .HasColumnType("TEXT");

                    b.HasKey("DealerId");

                    b.ToTable("Dealers");
                });

            modelBuilder.Entity("Lorneren.DealerEval.Domain.Data.Dealer.Entities.DealerBusinessUnit", b =>
                {
                    b.Property<int>("DealerBusinessUnitId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<int>("BusinessUnitId")
                        .HasColumnType("INTEGER");

                    b.Property<int>("DealerId")
                        .HasColumnType("INTEGER");

                    b.HasKey("DealerBusinessUnitId");

                    b.HasIndex("DealerId");

                    b.ToTable("DealerBusinessUnits");
                });

            modelBuilder.Entity("Lorneren.DealerEval.Domain.Data.Dealer.Entities.Evaluation", b =>
                {
                    b.Property<Guid>("EvaluationId")
                        .HasColumnType("TEXT");

                    b.Property<DateTime?>("CompletedDateUtc")
                        .HasColumnType("TEXT");

                    b.Property<string>("CreatedByAuth0Id")
                        .HasColumnType("TEXT");

                    b.Property<string>("CreatedByEmailAddress")
                        .HasColumnType("TEXT");

                    b.Property<string>("CreatedByFirstName")
                        .HasColumnType("TEXT");

                    b.Property<string>("CreatedByLastName")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("CreatedDateUtc")
                        .HasColumnType("TEXT");

                    b.Property<bool>("CreatedOnLocalDevice")
                        .HasColumnType("INTEGER");

                    b.Property<int>("DealerId")
                        .HasColumnType("INTEGER");

                    b.Property<int>("EvaluationStatusId")
                        .HasColumnType("INTEGER");

                    b.Property<int>("EvaluationTypeId")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("IsNew")
                        .HasColumnType("INTEGER");

                    b.Property<DateTime>("LastEvaluationStatusDateUtc")
                        .HasColumnType("TEXT");

                    b.Property<int>("QuestionnaireBusinessUnitId")
                        .HasColumnType("INTEGER");

                    b.Property<Guid>("QuestionnaireId")
                        .HasColumnType("TEXT");

                    b.Property<int>("QuestionnaireLevel")
                        .HasColumnType("INTEGER");

                    b.Property<string>("QuestionnaireName")
                        .HasColumnType("TEXT");

                    b.Property<int>("QuestionnaireRoleId")
                        .HasColumnType("INTEGER");

                    b.Property<DateTime?>("UploadedDateUtc")
                        .HasColumnType("TEXT");

                    b.HasKey("EvaluationId");

                    b.HasIndex("DealerId");

                    b.ToTable("Evaluations");
                });

            modelBuilder.Entity("Lorneren.DealerEval.Domain.Data.Dealer.Entities.Notification", b =>
                {
                    b.Property<int>("NotificationId")
                        .HasColumnType("INTEGER");

                    b.Property<int>("BusinessUnitId")
                        .HasColumnType("INTEGER");

                    b.Property<DateOnly>("EndDateUtc")
                        .HasColumnType("TEXT");

                    b.Property<bool>("IsNew")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Message")
                        .HasColumnType("TEXT");

                    b.Property<int>("NotificationSeverityId")
                        .HasColumnType("INTEGER");

                    b.Property<DateOnly>("StartDateUtc")
                        .HasColumnType("TEXT");

                    b.HasKey("NotificationId");

                    b.ToTable("Notifications");
                });

            modelBuilder.Entity("Lorneren.DealerEval.Domain.Data.Dealer.Entities.Questionnaire", b =>
                {
                    b.Property<Guid>("QuestionnaireId")
                        .HasColumnType("TEXT");

                    b.Property<int>("BusinessUnitId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("BusinessUnitName")
                        .HasColumnType("TEXT");

                    b.Property<string>("CreatedByEmailAddress")
                        .HasColumnType("TEXT");

                    b.Property<string>("CreatedByName")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("CreatedDateUtc")
                        .HasColumnType("TEXT");

                    b.Property<int>("Level")
                        .HasColumnType("INTEGER");

                    b.Property<string>("QuestionnaireName")
                        .HasColumnType("TEXT");

                    b.Property<int>("RoleId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("RoleName")
                        .HasColumnType("TEXT");

                    b.Property<string>("UpdatedByEmailAddress")
                        .HasColumnType("TEXT");

                    b.Property<string>("UpdatedByName")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("UpdatedDateUtc")
                        .HasColumnType("TEXT");

                    b.HasKey("QuestionnaireId");

                    b.ToTable("Questionnaires");
                });

            modelBuilder.Entity("Lorneren.DealerEval.Domain.Data.Dealer.Entities.UserAccount", b =>
                {
                    b.Property<int>("UserAccountId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Auth0Id")
                        .HasColumnType("TEXT");

                    b.Property<string>("BusinessUnitIds")
                        .HasColumnType("TEXT");

                    b.Property<string>("Claims")
                        .HasColumnType("TEXT");

                    b.Property<string>("DealerIds")
                        .HasColumnType("TEXT");

                    b.Property<int?>("DistrictId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("DistrictIds")
                        .HasColumnType("TEXT");

                    b.Property<int>("EffectiveRoleId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("EmailAddress")
                        .HasColumnType("TEXT");

                    b.Property<string>("FirstName")
                        .HasColumnType("TEXT");

                    b.Property<bool>("IsActive")
                        .HasColumnType("INTEGER");

                    b.Property<DateTime>("LastLoginDateUtc")
                        .HasColumnType("TEXT");

                    b.Property<string>("LastName")
                        .HasColumnType("TEXT");

                    b.Property<DateTime?>("LastSyncDateUtc")
                        .HasColumnType("TEXT");

                    b.Property<int?>("Level")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("ZoneId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("ZoneIds")
                        .HasColumnType("TEXT");

                    b.HasKey("UserAccountId");

                    b.ToTable("UserAccounts");
                });

            modelBuilder.Entity("Lorneren.DealerEval.Domain.Data.Dealer.Entities.DealerBusinessUnit", b =>
                {
                    b.HasOne("Lorneren.DealerEval.Domain.Data.Dealer.Entities.Dealer", "Dealer")
                        .WithMany("DealerBusinessUnits")
                        .HasForeignKey("DealerId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Dealer");
                });

            modelBuilder.Entity("Lorneren.DealerEval.Domain.Data.Dealer.Entities.Evaluation", b =>
                {
                    b.HasOne("Lorneren.DealerEval.Domain.Data.Dealer.Entities.Dealer", "Dealer")
                        .WithMany()
                        .HasForeignKey("DealerId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.OwnsMany("Lorneren.DealerEval.Domain.Data.Dealer.Entities.EvaluationAnswer", "Answers", b1 =>
                        {
                            b1.Property<Guid>("EvaluationId")
                                .HasColumnType("TEXT");

                            b1.Property<int>("Id")
                                .ValueGeneratedOnAdd()
                                .HasColumnType("INTEGER");

                            b1.Property<DateOnly?>("EffectiveDate")
                                .HasColumnType("TEXT");

                            b1.Property<DateOnly?>("EndDate")
                                .HasColumnType("TEXT");

                            b1.Property<Guid>("EvaluationAnswerIdentifier")
                                .HasColumnType("TEXT")
                                .HasAnnotation("Relational:JsonPropertyName", "EvaluationAnswerId");

                            b1.Property<int?>("EvaluationStatusId")
                                .HasColumnType("INTEGER");

                            b1.Property<int>("FulfillmentTypeId")
                                .HasColumnType("INTEGER");

                            b1.Property<string>("FulfillmentTypeName")
                                .HasColumnType("TEXT");

                            b1.Property<bool>("IsPhotoRequired")
                                .HasColumnType("INTEGER");

                            b1.Property<bool>("IsRequired")
                                .HasColumnType("INTEGER");

                            b1.Property<string>("Notes")
                                .HasColumnType("TEXT");

                            b1.Property<int>("NumberOfPhotos")
                                .HasColumnType("INTEGER");

                            b1.Property<string>("Photo1Content")
                                .HasColumnType("TEXT");

                            b1.Property<string>("Photo1ContentType")
                                .HasColumnType("TEXT");

                            b1.Property<string>("Photo1FileName")
                                .HasColumnType("TEXT");

                            b1.Property<Guid>("Photo1Id")
                                .HasColumnType("TEXT");

                            b1.Property<string>("Photo1Instructions")
                                .HasColumnType("TEXT");

                            b1.Property<long>("Photo1Size")
                                .HasColumnType("INTEGER");

                            b1.Property<string>("Photo2Content")
                                .HasColumnType("TEXT");

                            b1.Property<string>("Photo2ContentType")
                                .HasColumnType("TEXT");

                            b1.Property<string>("Photo2FileName")
                                .HasColumnType("TEXT");

                            b1.Property<Guid>("Photo2Id")
                                .HasColumnType("TEXT");

                            b1.Property<string>("Photo2Instructions")
                                .HasColumnType("TEXT");

                            b1.Property<long>("Photo2Size")
                                .HasColumnType("INTEGER");

                            b1.Property<string>("Photo3Content")
                                .HasColumnType("TEXT");

                            b1.Property<string>("Photo3ContentType")
                                .HasColumnType("TEXT");

                            b1.Property<string>("Photo3FileName")
                                .HasColumnType("TEXT");

                            b1.Property<Guid>("Photo3Id")
                                .HasColumnType("TEXT");

                            b1.Property<string>("Photo3Instructions")
                                .HasColumnType("TEXT");

                            b1.Property<long>("Photo3Size")
                                .HasColumnType("INTEGER");

                            b1.Property<string>("Photo4Content")
                                .HasColumnType("TEXT");

                            b1.Property<string>("Photo4ContentType")
                                .HasColumnType("TEXT");

                            b1.Property<string>("Photo4FileName")
                                .HasColumnType("TEXT");

                            b1.Property<Guid>("Photo4Id")
                                .HasColumnType("TEXT");

                            b1.Property<string>("Photo4Instructions")
                                .HasColumnType("TEXT");

                            b1.Property<long>("Photo4Size")
                                .HasColumnType("INTEGER");

                            b1.Property<string>("QuestionCategory")
                                .HasColumnType("TEXT");

                            b1.Property<string>("QuestionDescription")
                                .HasColumnType("TEXT");

                            b1.Property<string>("QuestionGroup")
                                .HasColumnType("TEXT");

                            b1.Property<string>("QuestionStatusName")
                                .HasColumnType("TEXT");

                            b1.Property<Guid>("QuestionnaireQuestionId")
                                .HasColumnType("TEXT");

                            b1.Property<int>("SortOrder")
                                .HasColumnType("INTEGER");

                            b1.HasKey("EvaluationId", "Id");

                            b1.ToTable("Evaluations");

                            b1.ToJson("Answers");

                            b1.WithOwner()
                                .HasForeignKey("EvaluationId");
                        });

                    b.OwnsMany("Lorneren.DealerEval.Domain.Data.Dealer.Entities.EvaluationHistory", "EvaluationHistories", b1 =>
                        {
                            b1.Property<Guid>("EvaluationId")
                                .HasColumnType("TEXT");

                            b1.Property<int>("Id")
                                .ValueGeneratedOnAdd()
                                .HasColumnType("INTEGER");

                            b1.Property<string>("ChangeReason")
                                .HasColumnType("TEXT");

                            b1.Property<string>("ChangedBy")
                                .HasColumnType("TEXT");

                            b1.Property<DateTime>("ChangedDateUtc")
                                .HasColumnType("TEXT");

                            b1.Property<Guid>("EvaluationAnswerId")
                                .HasColumnType("TEXT");

                            b1.Property<string>("FieldName")
                                .HasColumnType("TEXT");

                            b1.Property<string>("NewValue")
                                .HasColumnType("TEXT");

                            b1.Property<string>("OldValue")
                                .HasColumnType("TEXT");

                            b1.Property<string>("QuestionDescription")
                                .HasColumnType("TEXT");

                            b1.HasKey("EvaluationId", "Id");

                            b1.ToTable("Evaluations");

                            b1.ToJson("EvaluationHistories");

                            b1.WithOwner()
                                .HasForeignKey("EvaluationId");
                        });

                    b.Navigation("Answers");

                    b.Navigation("Dealer");

                    b.Navigation("EvaluationHistories");
                });

            modelBuilder.Entity("Lorneren.DealerEval.Domain.Data.Dealer.Entities.Questionnaire", b =>
                {
                    b.OwnsMany("Lorneren.DealerEval.Domain.Data.Dealer.Entities.QuestionnaireQuestion", "Questions", b1 =>
                        {
                            b1.Property<Guid>("QuestionnaireId")
                                .HasColumnType("TEXT");

                            b1.Property<int>("Id")
                                .ValueGeneratedOnAdd()
                                .HasColumnType("INTEGER");

                            b1.Property<string>("CreatedByEmailAddress")
                                .HasColumnType("TEXT");

                            b1.Property<string>("CreatedByName")
                                .HasColumnType("TEXT");

                            b1.Property<DateTime>("CreatedDateUtc")
                                .HasColumnType("TEXT");

                            b1.Property<DateOnly?>("EffectiveDate")
                                .HasColumnType("TEXT");

                            b1.Property<DateOnly?>("EndDate")
                                .HasColumnType("TEXT");

                            b1.Property<int>("FulfillmentTypeId")
                                .HasColumnType("INTEGER");

                            b1.Property<string>("FulfillmentTypeName")
                                .HasColumnType("TEXT");

                            b1.Property<bool>("IsPhotoRequired")
                                .HasColumnType("INTEGER");

                            b1.Property<bool>("IsRequired")
                                .HasColumnType("INTEGER");

                            b1.Property<string>("Notes")
                                .HasColumnType("TEXT");

                            b1.Property<int>("NumberOfPhotos")
                                .HasColumnType("INTEGER");

                            b1.Property<string>("Photo1Instructions")
                                .HasColumnType("TEXT");

                            b1.Property<string>("Photo2Instructions")
                                .HasColumnType("TEXT");

                            b1.Property<string>("Photo3Instructions")
                                .HasColumnType("TEXT");

                            b1.Property<string>("Photo4Instructions")
                                .HasColumnType("TEXT");

                            b1.Property<string>("QuestionCategory")
                                .HasColumnType("TEXT");

                            b1.Property<string>("QuestionDescription")
                                .HasColumnType("TEXT");

                            b1.Property<string>("QuestionGroup")
                                .HasColumnType("TEXT");

                            b1.Property<string>("QuestionStatusName")
                                .HasColumnType("TEXT");

                            b1.Property<string>("QuestionnaireName")
                                .HasColumnType("TEXT");

                            b1.Property<Guid>("QuestionnaireQuestionIdentifier")
                                .HasColumnType("TEXT")
                                .HasAnnotation("Relational:JsonPropertyName", "QuestionnaireQuestionId");

                            b1.Property<int>("SortOrder")
                                .HasColumnType("INTEGER");

                            b1.Property<string>("UpdatedByEmailAddress")
                                .HasColumnType("TEXT");

                            b1.Property<string>("UpdatedByName")
                                .HasColumnType("TEXT");

                            b1.Property<DateTime>("UpdatedDateUtc")
                                .HasColumnType("TEXT");

                            b1.HasKey("QuestionnaireId", "Id");

                            b1.ToTable("Questionnaires");

                            b1.ToJson("Questions");

                            b1.WithOwner()
                                .HasForeignKey("QuestionnaireId");
                        });

                    b.Navigation("Questions");
                });

            modelBuilder.Entity("Lorneren.DealerEval.Domain.Data.Dealer.Entities.Dealer", b =>
                {
                    b.Navigation("DealerBusinessUnits");
                });
#pragma warning restore 612, 618
        }
    }
}
