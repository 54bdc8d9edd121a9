-- DealerEval database objects that EF Core's EnsureCreated does not make (SQLite).
-- Run once, in one transaction, right after EnsureCreated has made a new database (Data/DatabaseInitializer.cs).
-- SQLite has no schemas: dbo.X is the table or view X; SQL Server's history.X is the table history_X.
-- sysutcdatetime() is registered on every connection (Data/SqliteFunctionsInterceptor.cs).
-- Each area keeps its views in its own section below.

-- == Lookup rows (the SmartEnums in Lorneren.DealerEval.Domain/Data/Server/Enums) ==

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

-- Each evaluation with its most recent status (EvaluationStatusHistory: the latest row, by date then id) and that status's date.
CREATE VIEW MostRecentStatusEvaluation AS
SELECT e.EvaluationId, e.EvaluationTypeId, e.DealerId, e.QuestionnaireId, e.QuestionnaireName, e.QuestionnaireLevel,
       e.QuestionnaireBusinessUnitId, e.QuestionnaireRoleId, e.QuestionnaireTypeId, e.CreatedDateUtc, e.CreatedByUserAccountId,
       e.CompletedDateUtc, e.CompletedByUserAccountId, e.DeletedDateUtc, e.DeletedByUserAccountId, e.UploadedDateUtc,
       e.UploadedByUserAccountId, h.EvaluationStatusId, h.CreatedDateUtc AS LastEvaluationStatusDateUtc
FROM Evaluation e
JOIN EvaluationStatusHistory h ON h.EvaluationStatusHistoryId = (
    SELECT h2.EvaluationStatusHistoryId FROM EvaluationStatusHistory h2 WHERE h2.EvaluationId = e.EvaluationId
    ORDER BY h2.CreatedDateUtc DESC, h2.EvaluationStatusHistoryId DESC LIMIT 1);

-- Dealers with their sales and DBM zone/district, business units (comma list) and DealerDetail (written by
-- DealerRepository.MergeDealerDetailAsync); a dealer without evaluations is No Records (4). Days to cure and the status
-- texts are those of EvaluationStatusFormatter: a Not Compliant evaluation may be cured until the end of the quarter
-- after the one it was completed in. The dealer's own status is a Not Compliant evaluation's if there is one, else the most recent's.
CREATE VIEW DealerList AS
WITH listed AS (
    SELECT d.DealerId, d.SalesDistrictId, sd.DistrictName AS SalesDistrictName, sd.ZoneId AS SalesZoneId, sz.ZoneName AS SalesZoneName,
           d.DbmDistrictId, bd.DistrictName AS DbmDistrictName, bd.ZoneId AS DbmZoneId, bz.ZoneName AS DbmZoneName,
           d.DealerNumber, d.DealerName, d.Level, d.Address, d.City, d.State, d.PostalCode, d.Url, d.PhotoLargeUrl, d.PhotoSmallUrl,
           d.PrincipalName, d.EmailAddress, d.PhoneNumber, MAX(d.UpdatedDateUtc, COALESCE(dd.UpdatedDateUtc, '')) AS UpdatedDateUtc,
           dd.LatestDbmEvaluationId, dd.LatestDbmEvaluationStatusDateUtc, dd.LatestDbmCompletedDateUtc, dd.LatestDbmEvaluationStatusId,
           dd.LatestNotCompliantDbmEvaluationDateUtc, dd.LatestCompliantDbmEvaluationDateUtc,
           dd.LatestDsmEvaluationId, dd.LatestDsmEvaluationStatusDateUtc, dd.LatestDsmCompletedDateUtc, dd.LatestDsmEvaluationStatusId,
           dd.LatestNotCompliantDsmEvaluationDateUtc, dd.LatestCompliantDsmEvaluationDateUtc,
           COALESCE(dd.DealerComplianceStatusId, 4) AS DealerComplianceStatusId,
           COALESCE(dd.DbmComplianceStatusId, 4) AS DbmComplianceStatusId,
           COALESCE(dd.DsmComplianceStatusId, 4) AS DsmComplianceStatusId,
           COALESCE(dd.IsDbmCompliant, 0) AS IsDbmCompliant, COALESCE(dd.IsDsmCompliant, 0) AS IsDsmCompliant,
           CASE WHEN dd.LatestDbmEvaluationStatusId = 3 THEN MAX(0, CAST(julianday(date(dd.LatestDbmCompletedDateUtc, 'start of month',
               '-' || ((CAST(strftime('%m', dd.LatestDbmCompletedDateUtc) AS INTEGER) - 1) % 3) || ' months', '+6 months', '-1 day'))
               - julianday(date(sysutcdatetime())) AS INTEGER)) END AS DbmDaysToCure,
           CASE WHEN dd.LatestDsmEvaluationStatusId = 3 THEN MAX(0, CAST(julianday(date(dd.LatestDsmCompletedDateUtc, 'start of month',
               '-' || ((CAST(strftime('%m', dd.LatestDsmCompletedDateUtc) AS INTEGER) - 1) % 3) || ' months', '+6 months', '-1 day'))
               - julianday(date(sysutcdatetime())) AS INTEGER)) END AS DsmDaysToCure,
           (SELECT group_concat(dbu.BusinessUnitId, ',' ORDER BY dbu.BusinessUnitId) FROM DealerBusinessUnit dbu
                WHERE dbu.DealerId = d.DealerId) AS BusinessUnitIds,
           dd.LatestDbmCompletedDateUtc IS NOT NULL AND (dd.LatestDsmCompletedDateUtc IS NULL
               OR dd.LatestDbmCompletedDateUtc > dd.LatestDsmCompletedDateUtc) AS IsDbmMostRecentEvaluation
    FROM Dealer d
    JOIN District sd ON sd.DistrictId = d.SalesDistrictId
    JOIN Zone sz ON sz.ZoneId = sd.ZoneId
    JOIN District bd ON bd.DistrictId = d.DbmDistrictId
    JOIN Zone bz ON bz.ZoneId = bd.ZoneId
    LEFT JOIN DealerDetail dd ON dd.DealerId = d.DealerId
), display AS (
    SELECT listed.*,
           CASE WHEN LatestDbmEvaluationStatusId IS NULL OR LatestDbmCompletedDateUtc IS NULL THEN 'No Records'
                WHEN LatestDbmEvaluationStatusId = 1 THEN 'Compliant (' || CAST(strftime('%m', LatestDbmCompletedDateUtc) AS INTEGER) || '/'
                    || CAST(strftime('%d', LatestDbmCompletedDateUtc) AS INTEGER) || '/' || substr(strftime('%Y', LatestDbmCompletedDateUtc), 3) || ')'
                WHEN LatestDbmEvaluationStatusId = 5 THEN 'Compliant (' || CAST(strftime('%m', LatestDbmEvaluationStatusDateUtc) AS INTEGER) || '/'
                    || CAST(strftime('%d', LatestDbmEvaluationStatusDateUtc) AS INTEGER) || '/' || substr(strftime('%Y', LatestDbmEvaluationStatusDateUtc), 3) || ')'
                WHEN LatestDbmEvaluationStatusId = 3 THEN
                    CASE WHEN DbmDaysToCure <= 0 THEN 'Not Compliant (Cured)' ELSE 'Not Compliant (' || DbmDaysToCure || ' Days)' END
                ELSE (SELECT s.EvaluationStatusName FROM EvaluationStatus s WHERE s.EvaluationStatusId = LatestDbmEvaluationStatusId)
           END AS DbmStatusDisplay,
           CASE WHEN LatestDsmEvaluationStatusId IS NULL OR LatestDsmCompletedDateUtc IS NULL THEN 'No Records'
                WHEN LatestDsmEvaluationStatusId = 1 THEN 'Compliant (' || CAST(strftime('%m', LatestDsmCompletedDateUtc) AS INTEGER) || '/'
                    || CAST(strftime('%d', LatestDsmCompletedDateUtc) AS INTEGER) || '/' || substr(strftime('%Y', LatestDsmCompletedDateUtc), 3) || ')'
                WHEN LatestDsmEvaluationStatusId = 5 THEN 'Compliant (' || CAST(strftime('%m', LatestDsmEvaluationStatusDateUtc) AS INTEGER) || '/'
                    || CAST(strftime('%d', LatestDsmEvaluationStatusDateUtc) AS INTEGER) || '/' || substr(strftime('%Y', LatestDsmEvaluationStatusDateUtc), 3) || ')'
                WHEN LatestDsmEvaluationStatusId = 3 THEN
                    CASE WHEN DsmDaysToCure <= 0 THEN 'Not Compliant (Cured)' ELSE 'Not Compliant (' || DsmDaysToCure || ' Days)' END
                ELSE (SELECT s.EvaluationStatusName FROM EvaluationStatus s WHERE s.EvaluationStatusId = LatestDsmEvaluationStatusId)
           END AS DsmStatusDisplay
    FROM listed
)
SELECT display.*,
       CASE WHEN DealerComplianceStatusId = 3 AND LatestDbmEvaluationStatusId = 3
                 AND (LatestDsmEvaluationStatusId IS NOT 3 OR LatestDbmCompletedDateUtc > LatestDsmCompletedDateUtc) THEN DbmStatusDisplay
            WHEN DealerComplianceStatusId = 3 THEN DsmStatusDisplay
            WHEN IsDbmMostRecentEvaluation THEN DbmStatusDisplay
            ELSE DsmStatusDisplay
       END AS DealerStatusDisplay
FROM display;

-- One row per dealer and business unit: the dealer's sales and DBM zone/district and its DSM and DBM compliance status
-- (No Records without evaluations). The DSM and DBM lists count from it.
CREATE VIEW DealerBusinessUnitStatus AS
SELECT d.DealerId, dbu.BusinessUnitId, d.SalesDistrictId, sd.ZoneId AS SalesZoneId, d.DbmDistrictId, bd.ZoneId AS DbmZoneId,
       COALESCE(dd.DsmComplianceStatusId, 4) AS DsmComplianceStatusId, COALESCE(dd.DbmComplianceStatusId, 4) AS DbmComplianceStatusId
FROM Dealer d
JOIN DealerBusinessUnit dbu ON dbu.DealerId = d.DealerId
JOIN District sd ON sd.DistrictId = d.SalesDistrictId
JOIN District bd ON bd.DistrictId = d.DbmDistrictId
LEFT JOIN DealerDetail dd ON dd.DealerId = d.DealerId;

-- DSMs (National, Zone and District DSM accounts) with their last successful login and the dealers they look after:
-- a national DSM every dealer, a zone DSM those whose sales district is in the zone, a district DSM those of the district.
-- DSMList counts the dealers of any of the account's business units; DSMListByBusinessUnit one row per business unit.
CREATE VIEW DSMListByBusinessUnit AS
SELECT ua.UserAccountId, ua.FirstName, ua.LastName, ua.EmailAddress, er.EffectiveRoleId, ua.ZoneId, z.ZoneName,
       ua.DistrictId, di.DistrictName, ua.IsActive, ua.Auth0Id, ua.IsVerified,
       (SELECT MAX(l.Timestamp) FROM UserAccountLogin l WHERE l.UserAccountId = ua.UserAccountId AND l.WasSuccessful = 1) AS LastLogin,
       uabu.BusinessUnitId,
       COUNT(s.DealerId) AS TotalDealers,
       COUNT(CASE WHEN s.DsmComplianceStatusId = 1 THEN 1 END) AS Compliant,
       COUNT(CASE WHEN s.DsmComplianceStatusId = 3 THEN 1 END) AS NotCompliant,
       COUNT(CASE WHEN s.DsmComplianceStatusId = 4 THEN 1 END) AS NoRecord,
       COUNT(CASE WHEN s.DsmComplianceStatusId = 5 THEN 1 END) AS Override
FROM UserAccount ua
JOIN EffectiveRole er ON er.UserAccountId = ua.UserAccountId
JOIN UserAccountBusinessUnit uabu ON uabu.UserAccountId = ua.UserAccountId
LEFT JOIN Zone z ON z.ZoneId = ua.ZoneId
LEFT JOIN District di ON di.DistrictId = ua.DistrictId
LEFT JOIN DealerBusinessUnitStatus s ON s.BusinessUnitId = uabu.BusinessUnitId
    AND (er.IsNationalDSM = 1 OR (er.IsZoneDSM = 1 AND s.SalesZoneId = ua.ZoneId) OR s.SalesDistrictId = ua.DistrictId)
WHERE er.IsNationalDSM = 1 OR er.IsZoneDSM = 1 OR er.IsDistrictDSM = 1
GROUP BY ua.UserAccountId, uabu.BusinessUnitId;

CREATE VIEW DSMList AS
SELECT ua.UserAccountId, ua.FirstName, ua.LastName, ua.EmailAddress, er.EffectiveRoleId, ua.ZoneId, z.ZoneName,
       ua.DistrictId, di.DistrictName, ua.IsActive, ua.Auth0Id, ua.IsVerified,
       (SELECT MAX(l.Timestamp) FROM UserAccountLogin l WHERE l.UserAccountId = ua.UserAccountId AND l.WasSuccessful = 1) AS LastLogin,
       (SELECT group_concat(b.BusinessUnitId, ',' ORDER BY b.BusinessUnitId) FROM UserAccountBusinessUnit b
            WHERE b.UserAccountId = ua.UserAccountId) AS BusinessUnitIds,
       COUNT(DISTINCT s.DealerId) AS TotalDealers,
       COUNT(DISTINCT CASE WHEN s.DsmComplianceStatusId = 1 THEN s.DealerId END) AS Compliant,
       COUNT(DISTINCT CASE WHEN s.DsmComplianceStatusId = 3 THEN s.DealerId END) AS NotCompliant,
       COUNT(DISTINCT CASE WHEN s.DsmComplianceStatusId = 4 THEN s.DealerId END) AS NoRecord,
       COUNT(DISTINCT CASE WHEN s.DsmComplianceStatusId = 5 THEN s.DealerId END) AS Override
FROM UserAccount ua
JOIN EffectiveRole er ON er.UserAccountId = ua.UserAccountId
LEFT JOIN Zone z ON z.ZoneId = ua.ZoneId
LEFT JOIN District di ON di.DistrictId = ua.DistrictId
LEFT JOIN DealerBusinessUnitStatus s
    ON s.BusinessUnitId IN (SELECT b.BusinessUnitId FROM UserAccountBusinessUnit b WHERE b.UserAccountId = ua.UserAccountId)
    AND (er.IsNationalDSM = 1 OR (er.IsZoneDSM = 1 AND s.SalesZoneId = ua.ZoneId) OR s.SalesDistrictId = ua.DistrictId)
WHERE er.IsNationalDSM = 1 OR er.IsZoneDSM = 1 OR er.IsDistrictDSM = 1
GROUP BY ua.UserAccountId;

-- DBMs (DBM accounts with a zone) with their last successful login and the dealers whose DBM district is in their zone,
-- counted as for the DSMs above.
CREATE VIEW DBMListByBusinessUnit AS
SELECT ua.UserAccountId, ua.FirstName, ua.LastName, ua.EmailAddress, ua.ZoneId, z.ZoneName, ua.IsActive, ua.Auth0Id, ua.IsVerified,
       (SELECT MAX(l.Timestamp) FROM UserAccountLogin l WHERE l.UserAccountId = ua.UserAccountId AND l.WasSuccessful = 1) AS LastLogin,
       uabu.BusinessUnitId,
       COUNT(s.DealerId) AS TotalDealers,
       COUNT(CASE WHEN s.DbmComplianceStatusId = 1 THEN 1 END) AS Compliant,
       COUNT(CASE WHEN s.DbmComplianceStatusId = 3 THEN 1 END) AS NotCompliant,
       COUNT(CASE WHEN s.DbmComplianceStatusId = 4 THEN 1 END) AS NoRecord,
       COUNT(CASE WHEN s.DbmComplianceStatusId = 5 THEN 1 END) AS Override
FROM UserAccount ua
JOIN EffectiveRole er ON er.UserAccountId = ua.UserAccountId
JOIN Zone z ON z.ZoneId = ua.ZoneId
JOIN UserAccountBusinessUnit uabu ON uabu.UserAccountId = ua.UserAccountId
LEFT JOIN DealerBusinessUnitStatus s ON s.BusinessUnitId = uabu.BusinessUnitId AND s.DbmZoneId = ua.ZoneId
WHERE er.IsDBM = 1
GROUP BY ua.UserAccountId, uabu.BusinessUnitId;

CREATE VIEW DBMList AS
SELECT ua.UserAccountId, ua.FirstName, ua.LastName, ua.EmailAddress, ua.ZoneId, z.ZoneName, ua.IsActive, ua.Auth0Id, ua.IsVerified,
       (SELECT MAX(l.Timestamp) FROM UserAccountLogin l WHERE l.UserAccountId = ua.UserAccountId AND l.WasSuccessful = 1) AS LastLogin,
       (SELECT group_concat(b.BusinessUnitId, ',' ORDER BY b.BusinessUnitId) FROM UserAccountBusinessUnit b
            WHERE b.UserAccountId = ua.UserAccountId) AS BusinessUnitIds,
       COUNT(DISTINCT s.DealerId) AS TotalDealers,
       COUNT(DISTINCT CASE WHEN s.DbmComplianceStatusId = 1 THEN s.DealerId END) AS Compliant,
       COUNT(DISTINCT CASE WHEN s.DbmComplianceStatusId = 3 THEN s.DealerId END) AS NotCompliant,
       COUNT(DISTINCT CASE WHEN s.DbmComplianceStatusId = 4 THEN s.DealerId END) AS NoRecord,
       COUNT(DISTINCT CASE WHEN s.DbmComplianceStatusId = 5 THEN s.DealerId END) AS Override
FROM UserAccount ua
JOIN EffectiveRole er ON er.UserAccountId = ua.UserAccountId
JOIN Zone z ON z.ZoneId = ua.ZoneId
LEFT JOIN DealerBusinessUnitStatus s
    ON s.BusinessUnitId IN (SELECT b.BusinessUnitId FROM UserAccountBusinessUnit b WHERE b.UserAccountId = ua.UserAccountId)
    AND s.DbmZoneId = ua.ZoneId
WHERE er.IsDBM = 1
GROUP BY ua.UserAccountId;

-- == Evaluations and reports ==

-- Evaluations that are not deleted, with their questionnaire's role name and their most recent status (MostRecentStatusEvaluation).
CREATE VIEW EvaluationList AS
SELECT m.EvaluationId, m.EvaluationTypeId, m.DealerId, m.QuestionnaireId, m.QuestionnaireName, m.QuestionnaireLevel,
       m.QuestionnaireBusinessUnitId, m.QuestionnaireRoleId, r.RoleName AS QuestionnaireRoleName,
       m.EvaluationTypeId = 1 AS IsDbmEvaluation, m.EvaluationTypeId = 2 AS IsDsmEvaluation,
       m.CreatedDateUtc, m.CreatedByUserAccountId, m.CompletedDateUtc, m.UploadedDateUtc, m.UploadedByUserAccountId,
       m.EvaluationStatusId, m.LastEvaluationStatusDateUtc AS LatestEvaluationStatusDateUtc
FROM MostRecentStatusEvaluation m
JOIN Role r ON r.RoleId = m.QuestionnaireRoleId
WHERE m.DeletedDateUtc IS NULL;

-- An evaluation's activity log. Answers: each version of an answer (history_EvaluationAnswer, then the current row) against
-- the next one, a row per changed field (status, notes, photos), dated when the older version ended, with the newer
-- version's updater and reason. The evaluation's own status changes (EvaluationStatusHistory after the first, e.g. an
-- override): field EvaluationStatusId, no answer.
CREATE VIEW EvaluationAnswerHistoryList AS
WITH version AS (
    SELECT EvaluationAnswerId, EvaluationId, QuestionDescription, EvaluationStatusId, Notes, Photo1Url, Photo2Url, Photo3Url,
           Photo4Url, UpdatedByUserAccountId, UpdatedReason, ValidToUtc, 0 AS IsCurrent, rowid AS VersionOrder
    FROM history_EvaluationAnswer
    UNION ALL
    SELECT EvaluationAnswerId, EvaluationId, QuestionDescription, EvaluationStatusId, Notes, Photo1Url, Photo2Url, Photo3Url,
           Photo4Url, UpdatedByUserAccountId, UpdatedReason, NULL, 1, 0
    FROM EvaluationAnswer
),
change AS (
    SELECT EvaluationAnswerId, EvaluationId, QuestionDescription, ValidToUtc AS ChangedDateUtc, IsCurrent,
           CAST(EvaluationStatusId AS TEXT) AS OldStatus, CAST(LEAD(EvaluationStatusId) OVER w AS TEXT) AS NewStatus,
           Notes AS OldNotes, LEAD(Notes) OVER w AS NewNotes,
           Photo1Url AS OldPhoto1Url, LEAD(Photo1Url) OVER w AS NewPhoto1Url, Photo2Url AS OldPhoto2Url, LEAD(Photo2Url) OVER w AS NewPhoto2Url,
           Photo3Url AS OldPhoto3Url, LEAD(Photo3Url) OVER w AS NewPhoto3Url, Photo4Url AS OldPhoto4Url, LEAD(Photo4Url) OVER w AS NewPhoto4Url,
           LEAD(UpdatedByUserAccountId) OVER w AS ChangedByUserAccountId, LEAD(UpdatedReason) OVER w AS ChangeReason
    FROM version
    WINDOW w AS (PARTITION BY EvaluationAnswerId ORDER BY IsCurrent, VersionOrder)
),
field (FieldName) AS (VALUES ('EvaluationStatusId'), ('Notes'), ('Photo1Url'), ('Photo2Url'), ('Photo3Url'), ('Photo4Url')),
answer_change AS (
    SELECT c.EvaluationId, c.QuestionDescription, c.EvaluationAnswerId, f.FieldName, c.ChangedDateUtc, c.ChangedByUserAccountId, c.ChangeReason,
           CASE f.FieldName WHEN 'EvaluationStatusId' THEN c.OldStatus WHEN 'Notes' THEN c.OldNotes WHEN 'Photo1Url' THEN c.OldPhoto1Url
               WHEN 'Photo2Url' THEN c.OldPhoto2Url WHEN 'Photo3Url' THEN c.OldPhoto3Url ELSE c.OldPhoto4Url END AS OldValue,
           CASE f.FieldName WHEN 'EvaluationStatusId' THEN c.NewStatus WHEN 'Notes' THEN c.NewNotes WHEN 'Photo1Url' THEN c.NewPhoto1Url
               WHEN 'Photo2Url' THEN c.NewPhoto2Url WHEN 'Photo3Url' THEN c.NewPhoto3Url ELSE c.NewPhoto4Url END AS NewValue
    FROM change c CROSS JOIN field f
    WHERE c.IsCurrent = 0
),
status_change AS (
    SELECT EvaluationId, EvaluationStatusId, CreatedByUserAccountId, CreatedDateUtc, ChangeReason,
           LAG(EvaluationStatusId) OVER (PARTITION BY EvaluationId ORDER BY CreatedDateUtc, EvaluationStatusHistoryId) AS PreviousStatusId
    FROM EvaluationStatusHistory
)
SELECT a.EvaluationId, a.QuestionDescription, a.EvaluationAnswerId, a.FieldName, a.OldValue, a.NewValue, a.ChangedDateUtc,
       ua.FirstName || ' ' || ua.LastName AS ChangedBy, a.ChangeReason
FROM answer_change a
LEFT JOIN UserAccount ua ON ua.UserAccountId = a.ChangedByUserAccountId
WHERE a.OldValue IS NOT a.NewValue
UNION ALL
SELECT s.EvaluationId, NULL, NULL, 'EvaluationStatusId', CAST(s.PreviousStatusId AS TEXT), CAST(s.EvaluationStatusId AS TEXT),
       s.CreatedDateUtc, ua.FirstName || ' ' || ua.LastName, s.ChangeReason
FROM status_change s
LEFT JOIN UserAccount ua ON ua.UserAccountId = s.CreatedByUserAccountId
WHERE s.PreviousStatusId IS NOT NULL;

-- == Questionnaires, questions and notifications ==

-- Questionnaires that are not deleted, with their type, business unit, role and user names, and how many live
-- questions each category (Exterior, Interior, Special Project) holds.
CREATE VIEW QuestionnaireList AS
SELECT q.QuestionnaireId, q.QuestionnaireName, q.QuestionnaireTypeId, qt.QuestionnaireTypeName, q.Level,
       q.BusinessUnitId, bu.BusinessUnitName, q.RoleId, q.QuestionnaireStatusId, r.RoleName, q.CreatedDateUtc, q.UpdatedDateUtc,
       q.CreatedByUserAccountId, cu.EmailAddress AS CreatedByEmailAddress, cu.FirstName || ' ' || cu.LastName AS CreatedByName,
       q.UpdatedByUserAccountId, uu.EmailAddress AS UpdatedByEmailAddress, uu.FirstName || ' ' || uu.LastName AS UpdatedByName,
       (SELECT COUNT(*) FROM QuestionnaireQuestion qq WHERE qq.QuestionnaireId = q.QuestionnaireId AND qq.DeletedDateUtc IS NULL
            AND qq.QuestionCategory = 'Exterior') AS ExteriorQuestionCount,
       (SELECT COUNT(*) FROM QuestionnaireQuestion qq WHERE qq.QuestionnaireId = q.QuestionnaireId AND qq.DeletedDateUtc IS NULL
            AND qq.QuestionCategory = 'Interior') AS InteriorQuestionCount,
       (SELECT COUNT(*) FROM QuestionnaireQuestion qq WHERE qq.QuestionnaireId = q.QuestionnaireId AND qq.DeletedDateUtc IS NULL
            AND qq.QuestionCategory = 'Special Project') AS SpecialProjectQuestionCount
FROM Questionnaire q
JOIN QuestionnaireType qt ON qt.QuestionnaireTypeId = q.QuestionnaireTypeId
JOIN BusinessUnit bu ON bu.BusinessUnitId = q.BusinessUnitId
JOIN Role r ON r.RoleId = q.RoleId
LEFT JOIN UserAccount cu ON cu.UserAccountId = q.CreatedByUserAccountId
LEFT JOIN UserAccount uu ON uu.UserAccountId = q.UpdatedByUserAccountId
WHERE q.DeletedDateUtc IS NULL;

-- The live questions of questionnaires that are not deleted, with their questionnaire's name, fulfillment type, status and user names
-- (deleted-by columns empty: the map reads them as non-null strings).
CREATE VIEW QuestionnaireQuestionList AS
SELECT qq.QuestionnaireQuestionId, qq.QuestionnaireId, q.QuestionnaireName, qq.QuestionCategory, qq.QuestionGroup, qq.QuestionDescription,
       qq.EffectiveDate, qq.EndDate, qq.IsRequired, qq.IsPhotoRequired, qq.NumberOfPhotos,
       qq.Photo1Instructions, qq.Photo2Instructions, qq.Photo3Instructions, qq.Photo4Instructions,
       qq.FulfillmentTypeId, ft.FulfillmentTypeName, qs.QuestionStatusName, qq.SortOrder, qq.CreatedDateUtc, qq.UpdatedDateUtc, qq.DeletedDateUtc,
       qq.CreatedByUserAccountId, cu.EmailAddress AS CreatedByEmailAddress, cu.FirstName || ' ' || cu.LastName AS CreatedByName,
       qq.UpdatedByUserAccountId, uu.EmailAddress AS UpdatedByEmailAddress, uu.FirstName || ' ' || uu.LastName AS UpdatedByName,
       COALESCE(du.EmailAddress, '') AS DeletedByEmailAddress, COALESCE(du.FirstName || ' ' || du.LastName, '') AS DeletedByName
FROM QuestionnaireQuestion qq
JOIN Questionnaire q ON q.QuestionnaireId = qq.QuestionnaireId
JOIN FulfillmentType ft ON ft.FulfillmentTypeId = qq.FulfillmentTypeId
JOIN QuestionStatus qs ON qs.QuestionStatusId = qq.QuestionStatusId
LEFT JOIN UserAccount cu ON cu.UserAccountId = qq.CreatedByUserAccountId
LEFT JOIN UserAccount uu ON uu.UserAccountId = qq.UpdatedByUserAccountId
LEFT JOIN UserAccount du ON du.UserAccountId = qq.DeletedByUserAccountId
WHERE qq.DeletedDateUtc IS NULL AND q.DeletedDateUtc IS NULL;

-- A questionnaire's activity log: each distinct version (the current row and the ones the history triggers kept), when and by whom it was made.
CREATE VIEW QuestionnaireHistoryList AS
SELECT v.QuestionnaireId, v.QuestionnaireName, v.UpdatedDateUtc, v.UpdatedByUserAccountId, ua.FirstName || ' ' || ua.LastName AS UpdatedByName
FROM (SELECT QuestionnaireId, QuestionnaireName, UpdatedDateUtc, UpdatedByUserAccountId FROM Questionnaire
      UNION
      SELECT QuestionnaireId, QuestionnaireName, UpdatedDateUtc, UpdatedByUserAccountId FROM history_Questionnaire) v
LEFT JOIN UserAccount ua ON ua.UserAccountId = v.UpdatedByUserAccountId;

-- A question's activity log, the same way.
CREATE VIEW QuestionnaireQuestionHistoryList AS
SELECT v.QuestionnaireId, v.QuestionnaireQuestionId, v.UpdatedDateUtc, v.UpdatedByUserAccountId, ua.FirstName || ' ' || ua.LastName AS UpdatedByName
FROM (SELECT QuestionnaireId, QuestionnaireQuestionId, UpdatedDateUtc, UpdatedByUserAccountId FROM QuestionnaireQuestion
      UNION
      SELECT QuestionnaireId, QuestionnaireQuestionId, UpdatedDateUtc, UpdatedByUserAccountId FROM history_QuestionnaireQuestion) v
LEFT JOIN UserAccount ua ON ua.UserAccountId = v.UpdatedByUserAccountId;
