-- The database in its plainest working form, for MariaDB: one table per mapped class, named as
-- the class without "DO", with columns named as its properties. db/setup.sh loads it.

-- ==== Security ====

CREATE TABLE `User` (
  UserID INT AUTO_INCREMENT PRIMARY KEY,
  Username VARCHAR(100),
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

CREATE TABLE ContactDetail (
  ContactDetailID INT AUTO_INCREMENT PRIMARY KEY,
  FirstName VARCHAR(100), LastName VARCHAR(100), CompanyName VARCHAR(100), PreferredName VARCHAR(100),
  Address1 VARCHAR(100), StreetNumber VARCHAR(20), Address2 VARCHAR(100), Suburb VARCHAR(100),
  City VARCHAR(100), PostCode VARCHAR(20), PhoneHome VARCHAR(50), PhoneHomeMobile VARCHAR(50),
  PhoneBusiness VARCHAR(50), PhoneBusinessMobile VARCHAR(50), EmailPersonal VARCHAR(100),
  EmailBusiness VARCHAR(100), Fax VARCHAR(50)
);

-- ==== Staff ====

CREATE TABLE StaffMember (
  StaffMemberID INT AUTO_INCREMENT PRIMARY KEY,
  StaffCode VARCHAR(50),
  UserID INT NOT NULL,
  DepartmentID INT NOT NULL,
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

-- ==== Lookups ====

CREATE TABLE LookupExternal (
  LookupID INT AUTO_INCREMENT PRIMARY KEY,
  Collection INT NOT NULL,
  Code VARCHAR(50),
  Description VARCHAR(200),
  Sequence INT NOT NULL,
  IsSystem TINYINT(1) NOT NULL,
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

CREATE TABLE NoteValue (
  NoteValueID INT AUTO_INCREMENT PRIMARY KEY,
  EntityID INT NOT NULL,
  Entity INT NOT NULL,
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

-- ==== View definitions: the result fields that each search returns ====

CREATE TABLE ViewDefField (
  ViewDefFieldID INT AUTO_INCREMENT PRIMARY KEY,
  ViewDefID INT NOT NULL,
  FieldName VARCHAR(100) NOT NULL
);

-- ==== Products ====

CREATE TABLE Product (
  ProductID INT AUTO_INCREMENT PRIMARY KEY,
  ProductCode VARCHAR(50),
  Description VARCHAR(200),
  ProductTypeID INT,
  ProductGroupID INT,
  ProductSubGroupID INT,
  TrackQuantities TINYINT(1) NOT NULL,
  StopAllSales TINYINT(1) NOT NULL,
  IsSystem TINYINT(1) NOT NULL,
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

CREATE TABLE ProductBarcode (
  ProductBarcodeID INT AUTO_INCREMENT PRIMARY KEY,
  ProductID INT,
  Barcode VARCHAR(50),
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

CREATE TABLE ProductTransaction (
  ProductTransactionID INT AUTO_INCREMENT PRIMARY KEY,
  TransactionDate DATETIME NOT NULL,
  LocationFromID INT NOT NULL,
  LocationToID INT NOT NULL,
  PostedDate DATETIME NOT NULL,
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

-- ==== Customers ====

-- ==== Fixed assets ====

-- ==== Admin, import and export ====

CREATE TABLE AdminBackupSchedule (
  AdminBackupScheduleID INT AUTO_INCREMENT PRIMARY KEY,
  IsSystem TINYINT(1) NOT NULL,
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

CREATE TABLE ImportExportRoutine (
  ImportExportRoutineID INT AUTO_INCREMENT PRIMARY KEY,
  RoutineType INT NOT NULL,
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

CREATE TABLE ImportExportField (
  ImportExportFieldID INT AUTO_INCREMENT PRIMARY KEY,
  FieldType INT NOT NULL,
  RoutineDataTypeID INT NOT NULL,
  AllowDuplicates TINYINT(1) NOT NULL,
  FieldDisplayName VARCHAR(100),
  IsRequired TINYINT(1) NOT NULL,
  ObjectPropertyName VARCHAR(100),
  CustomFieldID INT NOT NULL,
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

CREATE TABLE ImportExportRoutineParameter (
  ImportExportRoutineParameterID INT AUTO_INCREMENT PRIMARY KEY,
  ImportExportRoutineID INT NOT NULL,
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

CREATE TABLE ImportExportParameter (
  ImportExportParameterID INT AUTO_INCREMENT PRIMARY KEY,
  RoutineDataTypeID INT NOT NULL,
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

-- ==== Audit ====

CREATE TABLE EventLog (
  EventLogID INT AUTO_INCREMENT PRIMARY KEY,
  CreatedDate DATETIME NOT NULL,
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

CREATE TABLE AuditChange (
  AuditChangeID INT AUTO_INCREMENT PRIMARY KEY,
  Entity INT NOT NULL,
  EntityID INT NOT NULL,
  AuditKey INT NOT NULL,
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

-- ==== Common and reporting ====

CREATE TABLE Email (
  EmailID INT AUTO_INCREMENT PRIMARY KEY,
  SentDate DATETIME NOT NULL,
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

CREATE TABLE LabelQuantity (
  LabelQuantityID INT AUTO_INCREMENT PRIMARY KEY,
  MellelixEntity INT NOT NULL,
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

CREATE TABLE TemplateField (
  TemplateFieldID INT AUTO_INCREMENT PRIMARY KEY,
  TemplateType INT NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

CREATE TABLE Report (
  ReportID INT AUTO_INCREMENT PRIMARY KEY,
  FileName VARCHAR(200),
  DefaultTitle VARCHAR(200),
  DisplayName VARCHAR(200),
  DefaultFooter VARCHAR(200),
  ReportType INT NOT NULL,
  DisplayOrder INT NOT NULL,
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

CREATE TABLE ParameterSet (
  ParameterSetID INT AUTO_INCREMENT PRIMARY KEY,
  ReportID INT NOT NULL,
  UserID INT NOT NULL,
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

CREATE TABLE CustomReport (
  CustomReportID INT AUTO_INCREMENT PRIMARY KEY,
  ParentReportID INT,
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

-- The active, undeleted reports of the type for which the user has saved active, undeleted
-- parameter sets, most sets first, at most MaxResult.
CREATE PROCEDURE GetFavouriteReports(IN pReportType INT, IN pUserID INT, IN pMaxResult INT)
  SELECT r.ReportID, r.FileName, r.DisplayName
  FROM Report r
  JOIN ParameterSet p ON p.ReportID = r.ReportID
  WHERE r.ReportType = pReportType AND r.IsActive = 1 AND r.IsDeleted = 0
    AND p.UserID = pUserID AND p.IsActive = 1 AND p.IsDeleted = 0
  GROUP BY r.ReportID, r.FileName, r.DisplayName
  ORDER BY COUNT(*) DESC, r.ReportID
  LIMIT pMaxResult;

