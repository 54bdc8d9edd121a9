/*
 * Defines the database context for the dealer evaluation data: one DbSet per entity or list type,
 * plus model setup that runs once when EF Core builds the model. OnModelCreating first applies one
 * mapping class per entity, then, under SQLite only, clears the column types those maps set and
 * gives generated shadow columns a timestamp default. Last, it adds a query filter that hides soft
 * deleted rows for every entity implementing ISoftDeletable. The constructor passes the
 * TimeProvider on to the audit-setting base context; the shown code makes no other use of it.
 */
using Lorneren.DealerEval.Domain.Data.Server.Entities;
using Lorneren.DealerEval.Domain.Data.Server.Interfaces;
using Lorneren.DealerEval.Domain.Data.Server.Mapping;
using Lorneren.DealerEval.Domain.Data.Server;

using Microsoft.EntityFrameworkCore;

namespace Lorneren.DealerEval.Domain.Data.Server;

/// <summary>
/// Besides the sets and mappings, the only behavior is the SQLite adjustment and the soft delete
/// filters; anything else on save comes from the base class.
/// </summary>
public class DealerEvalServerContext : AuditPropertySettingDbContext
{
  /// <summary>
  /// The options are typed to this context so a container can register and resolve it on its own;
  /// timeProvider is handed unchanged to the base constructor.
  /// </summary>
  public DealerEvalServerContext(
      DbContextOptions<DealerEvalServerContext> options,
      TimeProvider timeProvider)
      : base(options, timeProvider)
  {
  }

  /// <summary>
  /// Each set is assigned null! only to quiet nullable warnings, because EF Core fills DbSet
  /// properties when the context is constructed; being virtual, they can be overridden, for example
  /// by a test double.
  /// </summary>
  public virtual DbSet<ApplicationLog> ApplicationLogs { get; set; } = null!;

  public virtual DbSet<BusinessUnit> BusinessUnits { get; set; } = null!;

  public virtual DbSet<DBMListByBusinessUnit> DBMListByBusinessUnits { get; set; } = null!;

  public virtual DbSet<DBMList> DBMLists { get; set; } = null!;

  public virtual DbSet<DealerBusinessUnit> DealerBusinessUnits { get; set; } = null!;

  public virtual DbSet<DealerDetail> DealerDetails { get; set; } = null!;

  public virtual DbSet<DealerImageUpload> DealerImageUploads { get; set; } = null!;

  public virtual DbSet<DealerList> DealerLists { get; set; } = null!;

  /// <summary>
  /// The type is qualified with the Entities namespace here and in the mapping below, so both name
  /// the same entity class.
  /// </summary>
  public virtual DbSet<Entities.Dealer> Dealers { get; set; } = null!;

  public virtual DbSet<DealerUpload> DealerUploads { get; set; } = null!;

  public virtual DbSet<District> Districts { get; set; } = null!;

  public virtual DbSet<DSMListByBusinessUnit> DSMListByBusinessUnits { get; set; } = null!;

  public virtual DbSet<DSMList> DSMLists { get; set; } = null!;

  public virtual DbSet<EffectiveRole> EffectiveRoles { get; set; } = null!;

  public virtual DbSet<EvaluationAnswerHistoryList> EvaluationAnswerHistoryLists { get; set; } = null!;

  public virtual DbSet<EvaluationAnswerImage> EvaluationAnswerImages { get; set; } = null!;

  public virtual DbSet<EvaluationAnswerImageUpload> EvaluationAnswerImageUploads { get; set; } = null!;

  public virtual DbSet<EvaluationAnswer> EvaluationAnswers { get; set; } = null!;

  public virtual DbSet<EvaluationList> EvaluationLists { get; set; } = null!;

  public virtual DbSet<Evaluation> Evaluations { get; set; } = null!;

  public virtual DbSet<EvaluationStatus> EvaluationStatuses { get; set; } = null!;

  public virtual DbSet<EvaluationStatusHistory> EvaluationStatusHistories { get; set; } = null!;

  public virtual DbSet<EvaluationType> EvaluationTypes { get; set; } = null!;

  public virtual DbSet<EvaluationUpload> EvaluationUploads { get; set; } = null!;

  public virtual DbSet<FulfillmentType> FulfillmentTypes { get; set; } = null!;

  public virtual DbSet<MostRecentStatusEvaluation> MostRecentStatusEvaluations { get; set; } = null!;

  public virtual DbSet<NotificationDistrict> NotificationDistricts { get; set; } = null!;

  public virtual DbSet<NotificationRole> NotificationRoles { get; set; } = null!;

  public virtual DbSet<Notification> Notifications { get; set; } = null!;

  public virtual DbSet<NotificationSeverity> NotificationSeverities { get; set; } = null!;

  public virtual DbSet<NotificationZone> NotificationZones { get; set; } = null!;

  public virtual DbSet<QuestionnaireHistoryList> QuestionnaireHistoryLists { get; set; } = null!;

  public virtual DbSet<QuestionnaireList> QuestionnaireLists { get; set; } = null!;

  public virtual DbSet<QuestionnaireQuestionHistoryList> QuestionnaireQuestionHistoryLists { get; set; } = null!;

  public virtual DbSet<QuestionnaireQuestionList> QuestionnaireQuestionLists { get; set; } = null!;

  public virtual DbSet<QuestionnaireQuestion> QuestionnaireQuestions { get; set; } = null!;

  public virtual DbSet<Questionnaire> Questionnaires { get; set; } = null!;

  public virtual DbSet<QuestionnaireStatus> QuestionnaireStatuses { get; set; } = null!;

  public virtual DbSet<QuestionnaireType> QuestionnaireTypes { get; set; } = null!;

  public virtual DbSet<QuestionStatus> QuestionStatuses { get; set; } = null!;

  public virtual DbSet<Role> Roles { get; set; } = null!;

  public virtual DbSet<UserAccountBusinessUnit> UserAccountBusinessUnits { get; set; } = null!;

  public virtual DbSet<UserAccountList> UserAccountLists { get; set; } = null!;

  public virtual DbSet<UserAccountLogin> UserAccountLogins { get; set; } = null!;

  public virtual DbSet<UserAccountLoginType> UserAccountLoginTypes { get; set; } = null!;

  public virtual DbSet<UserAccountRole> UserAccountRoles { get; set; } = null!;

  public virtual DbSet<UserAccount> UserAccounts { get; set; } = null!;

  public virtual DbSet<Zone> Zones { get; set; } = null!;

  /// <summary>
  /// The order matters: the maps must run first so that the SQLite pass sees every property they
  /// configured, and the soft delete filters run last, over every entity type that is registered by
  /// then.
  /// </summary>
  protected override void OnModelCreating(ModelBuilder modelBuilder)
  {
    // Each map configures only its own entity type; adding an entity needs both a DbSet above and
    // a matching ApplyConfiguration line here.
    modelBuilder.ApplyConfiguration<ApplicationLog>(new ApplicationLogMap());
    modelBuilder.ApplyConfiguration<BusinessUnit>(new BusinessUnitMap());
    modelBuilder.ApplyConfiguration<DBMListByBusinessUnit>(new DBMListByBusinessUnitMap());
    modelBuilder.ApplyConfiguration<DBMList>(new DBMListMap());
    modelBuilder.ApplyConfiguration<DealerBusinessUnit>(new DealerBusinessUnitMap());
    modelBuilder.ApplyConfiguration<DealerDetail>(new DealerDetailMap());
    modelBuilder.ApplyConfiguration<DealerImageUpload>(new DealerImageUploadMap());
    modelBuilder.ApplyConfiguration<DealerList>(new DealerListMap());
    modelBuilder.ApplyConfiguration<Entities.Dealer>(new DealerMap());
    modelBuilder.ApplyConfiguration<DealerUpload>(new DealerUploadMap());
    modelBuilder.ApplyConfiguration<District>(new DistrictMap());
    modelBuilder.ApplyConfiguration<DSMListByBusinessUnit>(new DSMListByBusinessUnitMap());
    modelBuilder.ApplyConfiguration<DSMList>(new DSMListMap());
    modelBuilder.ApplyConfiguration<EffectiveRole>(new EffectiveRoleMap());
    modelBuilder.ApplyConfiguration<EvaluationAnswerHistoryList>(new EvaluationAnswerHistoryListMap());
    modelBuilder.ApplyConfiguration<EvaluationAnswerImage>(new EvaluationAnswerImageMap());
    modelBuilder.ApplyConfiguration<EvaluationAnswerImageUpload>(new EvaluationAnswerImageUploadMap());
    modelBuilder.ApplyConfiguration<EvaluationAnswer>(new EvaluationAnswerMap());
    modelBuilder.ApplyConfiguration<EvaluationList>(new EvaluationListMap());
    modelBuilder.ApplyConfiguration<Evaluation>(new EvaluationMap());
    modelBuilder.ApplyConfiguration<EvaluationStatusHistory>(new EvaluationStatusHistoryMap());
    modelBuilder.ApplyConfiguration<EvaluationStatus>(new EvaluationStatusMap());
    modelBuilder.ApplyConfiguration<EvaluationType>(new EvaluationTypeMap());
    modelBuilder.ApplyConfiguration<EvaluationUpload>(new EvaluationUploadMap());
    modelBuilder.ApplyConfiguration<FulfillmentType>(new FulfillmentTypeMap());
    modelBuilder.ApplyConfiguration<MostRecentStatusEvaluation>(new MostRecentStatusEvaluationMap());
    modelBuilder.ApplyConfiguration<NotificationDistrict>(new NotificationDistrictMap());
    modelBuilder.ApplyConfiguration<Notification>(new NotificationMap());
    modelBuilder.ApplyConfiguration<NotificationRole>(new NotificationRoleMap());
    modelBuilder.ApplyConfiguration<NotificationSeverity>(new NotificationSeverityMap());
    modelBuilder.ApplyConfiguration<NotificationZone>(new NotificationZoneMap());
    modelBuilder.ApplyConfiguration<QuestionnaireHistoryList>(new QuestionnaireHistoryListMap());
    modelBuilder.ApplyConfiguration<QuestionnaireList>(new QuestionnaireListMap());
    modelBuilder.ApplyConfiguration<Questionnaire>(new QuestionnaireMap());
    modelBuilder.ApplyConfiguration<QuestionnaireQuestionHistoryList>(new QuestionnaireQuestionHistoryListMap());
    modelBuilder.ApplyConfiguration<QuestionnaireQuestionList>(new QuestionnaireQuestionListMap());
    modelBuilder.ApplyConfiguration<QuestionnaireQuestion>(new QuestionnaireQuestionMap());
    modelBuilder.ApplyConfiguration<QuestionnaireStatus>(new QuestionnaireStatusMap());
    modelBuilder.ApplyConfiguration<QuestionnaireType>(new QuestionnaireTypeMap());
    modelBuilder.ApplyConfiguration<QuestionStatus>(new QuestionStatusMap());
    modelBuilder.ApplyConfiguration<Role>(new RoleMap());
    modelBuilder.ApplyConfiguration<UserAccountBusinessUnit>(new UserAccountBusinessUnitMap());
    modelBuilder.ApplyConfiguration<UserAccountList>(new UserAccountListMap());
    modelBuilder.ApplyConfiguration<UserAccountLogin>(new UserAccountLoginMap());
    modelBuilder.ApplyConfiguration<UserAccountLoginType>(new UserAccountLoginTypeMap());
    modelBuilder.ApplyConfiguration<UserAccount>(new UserAccountMap());
    modelBuilder.ApplyConfiguration<UserAccountRole>(new UserAccountRoleMap());
    modelBuilder.ApplyConfiguration<Zone>(new ZoneMap());

    // The provider is checked while the model is built, and EF Core caches the built model per
    // context type by default, so this branch is decided by the provider that builds the model
    // first.
    if (Database.ProviderName == "Microsoft.EntityFrameworkCore.Sqlite")
    {
      // The maps give SQL Server column types (nvarchar(max), "int" identity keys); SQLite takes its own from the CLR types.
      foreach (var property in modelBuilder.Model.GetEntityTypes().SelectMany(e => e.GetProperties()))
      {
        // With no explicit type, the SQLite provider picks one from the CLR type, so a string
        // mapped as nvarchar(max) becomes TEXT and an int key becomes INTEGER.
        property.SetColumnType(null);
        // Both conditions must hold: a shadow property whose value is generated on add and on
        // update gets the default, while a CLR-backed property with the same setting keeps none.
        if (property.IsShadowProperty() && property.ValueGenerated == Microsoft.EntityFrameworkCore.Metadata.ValueGenerated.OnAddOrUpdate)
        {
          // A SQL default applies only when a row is inserted, so under SQLite these columns hold
          // the insert time and are not refreshed by later updates.
          property.SetDefaultValueSql("CURRENT_TIMESTAMP"); // temporal period columns, which SQL Server fills itself
        }
      }
    }

    // Calling this last means filters are built for every entity type the maps registered; a
    // filter set here takes the place of any filter a map set earlier on the same type.
    ApplySoftDeletableQueryFilters(modelBuilder);
  }

  /// <summary>
  /// Applies an EF Core query filter that excludes soft deleted entities.
  /// </summary>
  private void ApplySoftDeletableQueryFilters(ModelBuilder modelBuilder)
  {
    //We need to adjust the filter expression for each entity type because EF Core doesn't properly inherit filter
    //expressions when using TPH inheritance.
    //Source: https://github.com/dotnet/efcore/issues/10275#issuecomment-418190171
    foreach (var entityType in modelBuilder.Model.GetEntityTypes())
    {
      // IsAssignableTo is true when the class or any base class implements ISoftDeletable, so a
      // derived entity is filtered even if only its base declares the interface.
      var entityClrType = entityType.ClrType;
      if (!entityClrType.IsAssignableTo(typeof(ISoftDeletable)))
      {
        continue;
      }

      // The template is written against the interface: a row is kept only while DeletedDateUtc is
      // null, and any value, past or future, hides it.
      System.Linq.Expressions.Expression<Func<ISoftDeletable, bool>> filterExpr = bm => !bm.DeletedDateUtc.HasValue;
      // EF Core needs a filter lambda whose parameter is the entity's own CLR type, so a fresh
      // parameter of that type is made for each entity.
      var parameterType = System.Linq.Expressions.Expression.Parameter(entityClrType);
      // The visitor swaps the interface-typed parameter in the template body for the concrete one,
      // which gives a lambda such as e => !e.DeletedDateUtc.HasValue, typed to that entity, that
      // EF Core can translate to SQL.
      var combinedExpression = System.Linq.Expressions.Expression.Lambda(
          Microsoft.EntityFrameworkCore.Query.ReplacingExpressionVisitor.Replace(
              filterExpr.Parameters.First(), parameterType, filterExpr.Body
          ), parameterType
      );

      // From here on, every query against this type omits soft deleted rows unless the query calls
      // IgnoreQueryFilters.
      entityType.SetQueryFilter(combinedExpression);
    }
  }
}
