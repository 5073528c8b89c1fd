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

CREATE TABLE SecurityRight (
  SecurityRightID INT AUTO_INCREMENT PRIMARY KEY,
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

CREATE TABLE UserRight (
  UserRightID INT AUTO_INCREMENT PRIMARY KEY,
  UserID INT NOT NULL,
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

CREATE TABLE SecurityGroup (
  SecurityGroupID INT AUTO_INCREMENT PRIMARY KEY,
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

CREATE TABLE GroupRight (
  GroupRightID INT AUTO_INCREMENT PRIMARY KEY,
  SecurityGroupID INT NOT NULL,
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

CREATE TABLE UserGroup (
  UserGroupID INT AUTO_INCREMENT PRIMARY KEY,
  UserID INT NOT NULL,
  SecurityGroupID INT NOT NULL,
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

CREATE TABLE DefaultPreference (
  DefaultPreferenceID INT AUTO_INCREMENT PRIMARY KEY,
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

CREATE TABLE UserPreference (
  UserPreferenceID INT AUTO_INCREMENT PRIMARY KEY,
  UserID INT NOT NULL,
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

CREATE TABLE ApplicationSetting (
  ApplicationSettingID INT AUTO_INCREMENT PRIMARY KEY,
  Constant VARCHAR(100),
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

CREATE TABLE Licence (
  LicenceID INT AUTO_INCREMENT PRIMARY KEY,
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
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

CREATE TABLE StaffEmergencyContact (
  StaffEmergencyContactID INT AUTO_INCREMENT PRIMARY KEY,
  StaffMemberID INT NOT NULL,
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

CREATE TABLE StaffMemberBudget (
  StaffMemberBudgetID INT AUTO_INCREMENT PRIMARY KEY,
  StaffMemberID INT NOT NULL,
  FinancialYearStart DATETIME NOT NULL
);

-- StaffSearch: StaffMemberID and the columns of StaffMember that view pViewDefID lists in
-- ViewDefField, of the undeleted staff members other than 0, active and/or inactive as asked.
DELIMITER //
CREATE PROCEDURE StaffSearch(IN pViewDefID INT, IN pIncludeActive TINYINT(1), IN pIncludeInactive TINYINT(1))
BEGIN
  SELECT GROUP_CONCAT(CONCAT(', `', c.COLUMN_NAME, '`') ORDER BY v.ViewDefFieldID SEPARATOR '') INTO @cols
    FROM ViewDefField v
    JOIN information_schema.COLUMNS c ON c.TABLE_SCHEMA = DATABASE() AND c.TABLE_NAME = 'StaffMember'
     AND c.COLUMN_NAME = v.FieldName AND c.COLUMN_NAME <> 'StaffMemberID'
   WHERE v.ViewDefID = pViewDefID;
  SET @sql = CONCAT('SELECT StaffMemberID', IFNULL(@cols, ''), ' FROM StaffMember WHERE IsDeleted = 0',
    ' AND StaffMemberID <> 0 AND ((IsActive = 1 AND ?) OR (IsActive = 0 AND ?))');
  PREPARE stmt FROM @sql;
  EXECUTE stmt USING pIncludeActive, pIncludeInactive;
  DEALLOCATE PREPARE stmt;
END //
DELIMITER ;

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

CREATE TABLE LookupInternal (
  LookupInternalID INT AUTO_INCREMENT PRIMARY KEY,
  Collection INT NOT NULL,
  Description VARCHAR(200),
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

CREATE TABLE Country (
  CountryID INT AUTO_INCREMENT PRIMARY KEY,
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

-- ==== Audit ====

-- ==== Common and reporting ====

