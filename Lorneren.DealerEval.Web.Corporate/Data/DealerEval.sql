-- DealerEval database objects that EF Core's EnsureCreated does not make (SQLite).
-- Run once, in one transaction, right after EnsureCreated has made a new database (Data/DatabaseInitializer.cs).
-- SQLite has no schemas: dbo.X is the table or view X; SQL Server's history.X is the table history_X.
-- sysutcdatetime() is registered on every connection (Data/SqliteFunctionsInterceptor.cs).
-- Each area keeps its views in its own section below.

-- == Lookup rows (the SmartEnums in 001 Data/Server/Enums) ==

INSERT INTO Role (RoleId, RoleName) VALUES
    (1, 'Lorneren Corporate'), (2, 'DBM'), (3, 'National DSM'), (4, 'Zone DSM'), (5, 'District DSM');

INSERT INTO BusinessUnit (BusinessUnitId, BusinessUnitName, IsEnabled) VALUES
    (1, 'Powersports', 1), (2, 'Marine', 1), (3, 'Power Equipment', 0);

INSERT INTO EvaluationStatus (EvaluationStatusId, EvaluationStatusName) VALUES
    (1, 'Compliant'), (2, 'In Process'), (3, 'Not Compliant'), (4, 'No Records'), (5, 'Override'), (6, 'Not Applicable'), (7, 'Unanswered');

INSERT INTO EvaluationType (EvaluationTypeId, EvaluationTypeName) VALUES
    (1, 'DBM'), (2, 'DSM');

INSERT INTO FulfillmentType (FulfillmentTypeId, FulfillmentTypeName) VALUES
    (1, 'Annual'), (2, 'Quarterly'), (3, 'Monthly'), (4, 'One Time');

INSERT INTO QuestionStatus (QuestionStatusId, QuestionStatusName) VALUES
    (1, 'Active'), (2, 'Inactive'), (3, 'On Hold');

INSERT INTO QuestionnaireStatus (QuestionnaireStatusId, QuestionnaireStatusName) VALUES
    (1, 'Active'), (2, 'Inactive'), (3, 'Draft');

INSERT INTO QuestionnaireType (QuestionnaireTypeId, QuestionnaireTypeName) VALUES
    (1, 'Compliance'), (2, 'Special Project');

INSERT INTO NotificationSeverity (NotificationSeverityId, NotificationSeverityName) VALUES
    (1, 'Success'), (2, 'Info'), (3, 'Warning'), (4, 'Error');

INSERT INTO UserAccountLoginType (UserAccountLoginTypeId, UserAccountLoginTypeName) VALUES
    (1, 'Corporate App'), (2, 'Dealer App');

-- == Temporal history (the IsTemporal tables: Questionnaire, QuestionnaireQuestion, EvaluationAnswer) ==
-- As in SQL Server's system-versioned tables: the row's period columns ValidFromUtc/ValidToUtc come from the model
-- (ValidFromUtc = when the current version started); history_X keeps every earlier version of a row, copied as it was
-- before an update or delete, with ValidToUtc = when that version ended.

CREATE TABLE history_Questionnaire AS SELECT * FROM Questionnaire WHERE 0;

CREATE TRIGGER Questionnaire_History_Update BEFORE UPDATE ON Questionnaire WHEN NEW.ValidFromUtc IS OLD.ValidFromUtc
BEGIN
    INSERT INTO history_Questionnaire SELECT * FROM Questionnaire WHERE QuestionnaireId = OLD.QuestionnaireId;
    UPDATE history_Questionnaire SET ValidToUtc = sysutcdatetime() WHERE rowid = last_insert_rowid();
END;

CREATE TRIGGER Questionnaire_Period_Update AFTER UPDATE ON Questionnaire WHEN NEW.ValidFromUtc IS OLD.ValidFromUtc
BEGIN
    UPDATE Questionnaire SET ValidFromUtc = sysutcdatetime() WHERE QuestionnaireId = NEW.QuestionnaireId;
END;

CREATE TRIGGER Questionnaire_History_Delete BEFORE DELETE ON Questionnaire
BEGIN
    INSERT INTO history_Questionnaire SELECT * FROM Questionnaire WHERE QuestionnaireId = OLD.QuestionnaireId;
    UPDATE history_Questionnaire SET ValidToUtc = sysutcdatetime() WHERE rowid = last_insert_rowid();
END;

CREATE TABLE history_QuestionnaireQuestion AS SELECT * FROM QuestionnaireQuestion WHERE 0;

CREATE TRIGGER QuestionnaireQuestion_History_Update BEFORE UPDATE ON QuestionnaireQuestion WHEN NEW.ValidFromUtc IS OLD.ValidFromUtc
BEGIN
    INSERT INTO history_QuestionnaireQuestion SELECT * FROM QuestionnaireQuestion WHERE QuestionnaireQuestionId = OLD.QuestionnaireQuestionId;
    UPDATE history_QuestionnaireQuestion SET ValidToUtc = sysutcdatetime() WHERE rowid = last_insert_rowid();
END;

CREATE TRIGGER QuestionnaireQuestion_Period_Update AFTER UPDATE ON QuestionnaireQuestion WHEN NEW.ValidFromUtc IS OLD.ValidFromUtc
BEGIN
    UPDATE QuestionnaireQuestion SET ValidFromUtc = sysutcdatetime() WHERE QuestionnaireQuestionId = NEW.QuestionnaireQuestionId;
END;

CREATE TRIGGER QuestionnaireQuestion_History_Delete BEFORE DELETE ON QuestionnaireQuestion
BEGIN
    INSERT INTO history_QuestionnaireQuestion SELECT * FROM QuestionnaireQuestion WHERE QuestionnaireQuestionId = OLD.QuestionnaireQuestionId;
    UPDATE history_QuestionnaireQuestion SET ValidToUtc = sysutcdatetime() WHERE rowid = last_insert_rowid();
END;

CREATE TABLE history_EvaluationAnswer AS SELECT * FROM EvaluationAnswer WHERE 0;

CREATE TRIGGER EvaluationAnswer_History_Update BEFORE UPDATE ON EvaluationAnswer WHEN NEW.ValidFromUtc IS OLD.ValidFromUtc
BEGIN
    INSERT INTO history_EvaluationAnswer SELECT * FROM EvaluationAnswer WHERE EvaluationAnswerId = OLD.EvaluationAnswerId;
    UPDATE history_EvaluationAnswer SET ValidToUtc = sysutcdatetime() WHERE rowid = last_insert_rowid();
END;

CREATE TRIGGER EvaluationAnswer_Period_Update AFTER UPDATE ON EvaluationAnswer WHEN NEW.ValidFromUtc IS OLD.ValidFromUtc
BEGIN
    UPDATE EvaluationAnswer SET ValidFromUtc = sysutcdatetime() WHERE EvaluationAnswerId = NEW.EvaluationAnswerId;
END;

CREATE TRIGGER EvaluationAnswer_History_Delete BEFORE DELETE ON EvaluationAnswer
BEGIN
    INSERT INTO history_EvaluationAnswer SELECT * FROM EvaluationAnswer WHERE EvaluationAnswerId = OLD.EvaluationAnswerId;
    UPDATE history_EvaluationAnswer SET ValidToUtc = sysutcdatetime() WHERE rowid = last_insert_rowid();
END;

-- == Sign-in and identity ==

-- Per user account: a 0/1 flag for each role held, and the effective role: the most privileged one (lowest RoleId).
CREATE VIEW EffectiveRole AS
SELECT ua.UserAccountId,
       MIN(uar.RoleId) AS EffectiveRoleId,
       MAX(CASE WHEN uar.RoleId = 1 THEN 1 ELSE 0 END) AS IsCorporate,
       MAX(CASE WHEN uar.RoleId = 2 THEN 1 ELSE 0 END) AS IsDBM,
       MAX(CASE WHEN uar.RoleId = 3 THEN 1 ELSE 0 END) AS IsNationalDSM,
       MAX(CASE WHEN uar.RoleId = 4 THEN 1 ELSE 0 END) AS IsZoneDSM,
       MAX(CASE WHEN uar.RoleId = 5 THEN 1 ELSE 0 END) AS IsDistrictDSM
FROM UserAccount ua
LEFT JOIN UserAccountRole uar ON uar.UserAccountId = ua.UserAccountId
GROUP BY ua.UserAccountId;

-- User accounts with their zone and district names, and their business units and roles as comma lists.
CREATE VIEW UserAccountList AS
SELECT ua.UserAccountId, ua.Auth0Id, ua.FirstName, ua.LastName, ua.EmailAddress,
       ua.ZoneId, z.ZoneName, ua.DistrictId, d.DistrictName, ua.IsActive, ua.IsVerified,
       (SELECT group_concat(BusinessUnitId, ',') FROM (SELECT bu.BusinessUnitId FROM UserAccountBusinessUnit uabu
            JOIN BusinessUnit bu ON bu.BusinessUnitId = uabu.BusinessUnitId WHERE uabu.UserAccountId = ua.UserAccountId ORDER BY bu.BusinessUnitId)) AS BusinessUnitIds,
       (SELECT group_concat(BusinessUnitName, ',') FROM (SELECT bu.BusinessUnitName FROM UserAccountBusinessUnit uabu
            JOIN BusinessUnit bu ON bu.BusinessUnitId = uabu.BusinessUnitId WHERE uabu.UserAccountId = ua.UserAccountId ORDER BY bu.BusinessUnitId)) AS BusinessUnits,
       (SELECT group_concat(RoleId, ',') FROM (SELECT r.RoleId FROM UserAccountRole uar
            JOIN Role r ON r.RoleId = uar.RoleId WHERE uar.UserAccountId = ua.UserAccountId ORDER BY r.RoleId)) AS RoleIds,
       (SELECT group_concat(RoleName, ',') FROM (SELECT r.RoleName FROM UserAccountRole uar
            JOIN Role r ON r.RoleId = uar.RoleId WHERE uar.UserAccountId = ua.UserAccountId ORDER BY r.RoleId)) AS Roles
FROM UserAccount ua
LEFT JOIN Zone z ON z.ZoneId = ua.ZoneId
LEFT JOIN District d ON d.DistrictId = ua.DistrictId;

-- The Lorneren Corporate account a new install signs in with (e-mail in README.md).
INSERT INTO UserAccount (FirstName, LastName, EmailAddress, IsActive, Auth0Id, IsVerified) VALUES
    ('Corporate', 'Administrator', 'corporate@lorneren.example', 1, 'auth0|lorneren-corporate', 0);
INSERT INTO UserAccountRole (UserAccountId, RoleId)
    SELECT UserAccountId, 1 FROM UserAccount WHERE Auth0Id = 'auth0|lorneren-corporate';
INSERT INTO UserAccountBusinessUnit (UserAccountId, BusinessUnitId)
    SELECT UserAccountId, BusinessUnitId FROM UserAccount, BusinessUnit
    WHERE Auth0Id = 'auth0|lorneren-corporate' AND IsEnabled = 1;

-- == Dealers, DSMs and DBMs ==

-- == Evaluations and reports ==

-- == Questionnaires, questions and notifications ==
