-- Tables that CommunicationDbContext maps, and the procedure that ETLRattingService calls.
CREATE TABLE RateDetails (
    Id CHAR(36) NOT NULL PRIMARY KEY,
    ApplicationId CHAR(36) NOT NULL,
    ObjectId CHAR(36) NOT NULL,
    RatePoint INT NOT NULL,
    RateContent TEXT NULL,
    CreatedOnDate DATETIME(6) NOT NULL,
    CreatedByUserId CHAR(36) NOT NULL,
    LastModifiedOnDate DATETIME(6) NOT NULL,
    LastModifiedByUserId CHAR(36) NOT NULL
);

CREATE TABLE RateSummary (
    Id CHAR(36) NOT NULL PRIMARY KEY,
    ApplicationId CHAR(36) NOT NULL,
    ObjectId CHAR(36) NOT NULL,
    ObjectType VARCHAR(255) NULL,
    ObjectDescription TEXT NULL,
    NumberOfRate INT NOT NULL,
    NumberOfPoint1 INT NOT NULL,
    NumberOfPoint2 INT NOT NULL,
    NumberOfPoint3 INT NOT NULL,
    NumberOfPoint4 INT NOT NULL,
    NumberOfPoint5 INT NOT NULL,
    AvgPoint DOUBLE NOT NULL,
    LastModifiedOnDate DATETIME(6) NULL
);

CREATE TABLE ETLRattingEntity (
    Id CHAR(36) NOT NULL PRIMARY KEY,
    ApplicationId CHAR(36) NOT NULL,
    ObjectId CHAR(36) NOT NULL,
    ObjectType VARCHAR(255) NULL,
    CategoryId CHAR(36) NOT NULL,
    CategoryName VARCHAR(255) NULL,
    CategoryType VARCHAR(255) NULL,
    NumberOfRate INT NOT NULL,
    NumberOfPoint1 INT NOT NULL,
    NumberOfPoint2 INT NOT NULL,
    NumberOfPoint3 INT NOT NULL,
    NumberOfPoint4 INT NOT NULL,
    NumberOfPoint5 INT NOT NULL
);

-- The feedback and its categories that StatisticETLRatting reports on.
CREATE TABLE FeedbackCategory (
    Id CHAR(36) NOT NULL PRIMARY KEY,
    Name VARCHAR(255) NULL,
    CategoryType VARCHAR(255) NULL
);

CREATE TABLE Feedback (
    Id CHAR(36) NOT NULL PRIMARY KEY,
    ApplicationId CHAR(36) NOT NULL,
    FeedbackType VARCHAR(255) NULL,
    FeedbackCategoryId CHAR(36) NOT NULL
);

DELIMITER //
CREATE PROCEDURE StatisticETLRatting(IN ApplicationId CHAR(36))
BEGIN
    SELECT f.Id, f.Id AS FeedbackId, f.FeedbackType, CAST(f.FeedbackCategoryId AS CHAR) AS FeedbackCategoryId,
        c.Name AS CategoryName, c.CategoryType AS CatetoryType, COUNT(*) AS NumberOfRate,
        SUM(r.RatePoint = 1) AS NumberOfPoint1, SUM(r.RatePoint = 2) AS NumberOfPoint2, SUM(r.RatePoint = 3) AS NumberOfPoint3,
        SUM(r.RatePoint = 4) AS NumberOfPoint4, SUM(r.RatePoint = 5) AS NumberOfPoint5
    FROM Feedback f
    JOIN FeedbackCategory c ON c.Id = f.FeedbackCategoryId
    JOIN RateDetails r ON r.ObjectId = f.Id AND r.ApplicationId = f.ApplicationId
    WHERE f.ApplicationId = ApplicationId
    GROUP BY f.Id, f.FeedbackType, f.FeedbackCategoryId, c.Name, c.CategoryType;
END //
DELIMITER ;
