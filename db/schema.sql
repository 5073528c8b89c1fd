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
  CALL ViewDefSelect(pViewDefID, 'StaffMember', 'StaffMemberID');
  PREPARE StaffSearchStmt FROM @ViewDefSelect;
  EXECUTE StaffSearchStmt USING pIncludeActive, pIncludeInactive;
  DEALLOCATE PREPARE StaffSearchStmt;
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

-- Sets @ViewDefSelect to the start of a search over a table: its key and the view's fields (the
-- ViewDefField names that are real columns of the table, in their order), of the undeleted rows
-- whose key is not 0, the active ones when the first placeholder is true and the inactive ones
-- when the second is. The search procedures add their own conditions and run it.
DELIMITER //
CREATE PROCEDURE ViewDefSelect(IN pViewDefID INT, IN pTable VARCHAR(64), IN pKey VARCHAR(64))
BEGIN
  SET @ViewDefFields = NULL;
  SELECT GROUP_CONCAT(CONCAT(', `', c.COLUMN_NAME, '`') ORDER BY v.ViewDefFieldID SEPARATOR '') INTO @ViewDefFields
    FROM ViewDefField v
    JOIN information_schema.COLUMNS c ON c.TABLE_SCHEMA = DATABASE() AND c.TABLE_NAME = pTable
     AND c.COLUMN_NAME = v.FieldName AND c.COLUMN_NAME <> pKey
   WHERE v.ViewDefID = pViewDefID;
  SET @ViewDefSelect = CONCAT('SELECT ', pKey, IFNULL(@ViewDefFields, ''), ' FROM ', pTable,
    ' WHERE IsDeleted = 0 AND ', pKey, ' <> 0 AND ((IsActive = 1 AND ?) OR (IsActive = 0 AND ?))');
END //
DELIMITER ;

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

CREATE TABLE ProductPricingLevel (
  ProductPricingLevelID INT AUTO_INCREMENT PRIMARY KEY,
  LookupExternalID INT NOT NULL,
  PricingLevelType INT NOT NULL,
  ProductID INT
);

CREATE TABLE ProductPricingPromo (
  ProductPricingPromoID INT AUTO_INCREMENT PRIMARY KEY,
  DateFrom DATETIME NOT NULL,
  DateTo DATETIME NOT NULL,
  ProductPricingLevelID INT,
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

CREATE TABLE ProductLocation (
  ProductLocationID INT AUTO_INCREMENT PRIMARY KEY
);

-- The bin locations of a product location: DOLookupExternal rows.
CREATE TABLE ProductLocationBin (
  ProductLocationID INT NOT NULL,
  LookupID INT NOT NULL
);

-- A product's balance at one location.
CREATE TABLE ProductStock (
  ProductStockID INT AUTO_INCREMENT PRIMARY KEY,
  ProductID INT NOT NULL,
  ProductLocationID INT NOT NULL
);

CREATE TABLE ProductStockSerial (
  ProductStockSerialID INT AUTO_INCREMENT PRIMARY KEY,
  SerialNumber VARCHAR(100),
  SerialStatus INT NOT NULL,
  ProductStockID INT,
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

-- DOProductStockSerialResult: each serial with the product of its stock row.
CREATE VIEW ProductStockSerialResult AS
  SELECT s.ProductStockSerialID, s.SerialNumber, st.ProductID, s.IsActive, s.IsDeleted
  FROM ProductStockSerial s JOIN ProductStock st ON st.ProductStockID = s.ProductStockID;

CREATE TABLE ProductStocktake (
  ProductStocktakeID INT AUTO_INCREMENT PRIMARY KEY,
  ProductLocationID INT NOT NULL
);

CREATE TABLE ProductStocktakeSnapshot (
  ProductStocktakeSnapshotID INT AUTO_INCREMENT PRIMARY KEY,
  ProductStocktakeID INT NOT NULL,
  ProductID INT,
  IsDeleted TINYINT(1) NOT NULL
);

CREATE TABLE ProductStocktakeAudit (
  ProductStocktakeAuditID INT AUTO_INCREMENT PRIMARY KEY,
  ClosedDate DATETIME NOT NULL,
  ProductID INT,
  ProductStocktakeID INT,
  IsDeleted TINYINT(1) NOT NULL
);

-- ProductSearch(ViewDefID, IncludeActive, IncludeInactive): ProductID and the view's fields (the
-- ViewDefField names that are columns of Product) of the undeleted products whose id is not 0:
-- the active ones when IncludeActive, the inactive ones when IncludeInactive.
DELIMITER //
CREATE PROCEDURE ProductSearch(IN pViewDefID INT, IN pIncludeActive TINYINT(1), IN pIncludeInactive TINYINT(1))
BEGIN
  CALL ViewDefSelect(pViewDefID, 'Product', 'ProductID');
  PREPARE ProductSearchStmt FROM @ViewDefSelect;
  EXECUTE ProductSearchStmt USING pIncludeActive, pIncludeInactive;
  DEALLOCATE PREPARE ProductSearchStmt;
END //
DELIMITER ;

-- ==== Customers ====

CREATE TABLE Customer (
  CustomerID INT AUTO_INCREMENT PRIMARY KEY,
  CustomerCode VARCHAR(50),
  CustomerIDNatural VARCHAR(50),
  CustomerGroupID INT NOT NULL,
  CustomerTypeID INT NOT NULL,
  SalesRepID INT NOT NULL,
  MarketingTypeID INT NOT NULL,
  ContactDetailID INT,
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

CREATE TABLE CustomerContact (
  CustomerContactID INT AUTO_INCREMENT PRIMARY KEY,
  CustomerID INT NOT NULL,
  ContactDetailID INT
);

CREATE TABLE CustomerDeliveryAddress (
  CustomerID INT NOT NULL,
  ContactDetailID INT NOT NULL,
  PRIMARY KEY (CustomerID, ContactDetailID)
);

CREATE TABLE CustomerBudget (
  CustomerBudgetID INT AUTO_INCREMENT PRIMARY KEY,
  CustomerID INT NOT NULL,
  FinancialYearStart DATETIME NOT NULL
);

CREATE TABLE CustomerBalance (
  CustomerBalanceID INT AUTO_INCREMENT PRIMARY KEY,
  CustomerID INT NOT NULL,
  BranchID INT NOT NULL,
  Year DATETIME NOT NULL,
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

CREATE TABLE CustomerQuote (
  QuoteID INT AUTO_INCREMENT PRIMARY KEY,
  QuoteStatusID INT NOT NULL,
  Name VARCHAR(100),
  QuoteNumber VARCHAR(50),
  OrderNumber VARCHAR(50),
  Reference VARCHAR(100),
  ProductTransactionID INT,
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

CREATE TABLE CustomerInvoice (
  InvoiceID INT AUTO_INCREMENT PRIMARY KEY,
  CustomerID INT NOT NULL,
  Name VARCHAR(100),
  InvoiceNumber VARCHAR(50),
  Reference VARCHAR(100),
  Title VARCHAR(100),
  IsPending TINYINT(1) NOT NULL,
  IsHeld TINYINT(1) NOT NULL,
  ProductTransactionID INT,
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

CREATE TABLE CustomerProduct (
  CustomerProductID INT AUTO_INCREMENT PRIMARY KEY,
  CustomerID INT NOT NULL,
  LastSaleDate DATETIME NOT NULL,
  InvoiceNumber VARCHAR(50),
  SellingUnits VARCHAR(50),
  ProductID INT,
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

-- The pending, active, undeleted invoices of a customer (0: every customer) dated in the range,
-- the held ones when IncludeHeld and the unheld ones when IncludeUnheld. OrderBy is
-- BackorderOrderBy (0 TransactionDate, 1 InvoiceNumber), OrderByDirection is OrderByDirection
-- (0 Ascending, 1 Descending). Columns are qualified: a bare CustomerID is the parameter.
DELIMITER //
CREATE PROCEDURE GetCustomerBackorders(IN CustomerID INT, IN DateFrom DATETIME, IN DateTo DATETIME,
  IN IncludeHeld TINYINT(1), IN IncludeUnheld TINYINT(1), IN OrderBy INT, IN OrderByDirection INT)
BEGIN
  SELECT i.InvoiceID, i.InvoiceNumber, i.CustomerID, i.Name, t.TransactionDate, i.IsHeld
  FROM CustomerInvoice i
  JOIN ProductTransaction t ON t.ProductTransactionID = i.ProductTransactionID
  WHERE i.IsPending = 1 AND i.IsActive = 1 AND i.IsDeleted = 0
    AND (CustomerID = 0 OR i.CustomerID = CustomerID)
    AND t.TransactionDate BETWEEN DateFrom AND DateTo
    AND ((IncludeHeld AND i.IsHeld = 1) OR (IncludeUnheld AND i.IsHeld = 0))
  ORDER BY
    CASE WHEN OrderBy = 0 AND OrderByDirection = 0 THEN t.TransactionDate END ASC,
    CASE WHEN OrderBy = 0 AND OrderByDirection = 1 THEN t.TransactionDate END DESC,
    CASE WHEN OrderBy = 1 AND OrderByDirection = 0 THEN i.InvoiceNumber END ASC,
    CASE WHEN OrderBy = 1 AND OrderByDirection = 1 THEN i.InvoiceNumber END DESC,
    i.InvoiceID;
END //
DELIMITER ;

-- ==== Fixed assets ====

CREATE TABLE FixedAssetType (
  FixedAssetTypeID INT AUTO_INCREMENT PRIMARY KEY,
  Description VARCHAR(200),
  FixedAssetTypeGLCodeID INT,
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

CREATE TABLE FixedAssetTypeDepreciation (
  FixedAssetTypeDepreciationID INT AUTO_INCREMENT PRIMARY KEY,
  FixedAssetTypeID INT NOT NULL,
  LookupExternalID INT,
  IsDeleted TINYINT(1) NOT NULL
);

CREATE TABLE FixedAssetLocation (
  FixedAssetLocationID INT AUTO_INCREMENT PRIMARY KEY,
  Description VARCHAR(200),
  FixedAssetLocationGLCodeID INT,
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

CREATE TABLE FixedAssetTypeLoc (
  FixedAssetTypeLocID INT AUTO_INCREMENT PRIMARY KEY,
  FixedAssetTypeID INT NOT NULL,
  FixedAssetLocationID INT NOT NULL,
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

CREATE TABLE FixedAssetGroup (
  FixedAssetGroupID INT AUTO_INCREMENT PRIMARY KEY,
  GroupName VARCHAR(100),
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

CREATE TABLE FixedAsset (
  AssetID INT AUTO_INCREMENT PRIMARY KEY,
  AssetCode VARCHAR(50),
  SerialNumber VARCHAR(100),
  AssetTypeID INT NOT NULL,
  AssetLocationID INT NOT NULL,
  PurchaseDate DATETIME NOT NULL,
  SoldDate DATETIME NOT NULL,
  HasFinYearRollover TINYINT(1) NOT NULL,
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

CREATE TABLE AssetDepreciation (
  AssetDepreciationID INT AUTO_INCREMENT PRIMARY KEY,
  DepreciationID INT,
  IsDeleted TINYINT(1) NOT NULL
);

CREATE TABLE FixedAssetTransaction (
  FixedAssetTransactionID INT AUTO_INCREMENT PRIMARY KEY,
  EntityID INT NOT NULL,
  TransactionType INT NOT NULL,
  LookupExternalID INT NOT NULL,
  TransactionDate DATETIME NOT NULL,
  AuditNum INT NOT NULL,
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

CREATE TABLE FixedAssetJournal (
  JournalID INT AUTO_INCREMENT PRIMARY KEY,
  AuditNum INT NOT NULL,
  ExportID INT NOT NULL
);

CREATE TABLE FixedAssetJournalExport (
  JournalExportID INT AUTO_INCREMENT PRIMARY KEY
);

CREATE TABLE FixedAssetReconciliation (
  FixedAssetReconciliationID INT AUTO_INCREMENT PRIMARY KEY,
  CommittedDate DATETIME NOT NULL
);

CREATE TABLE FixedAssetRecUser (
  FixedAssetRecUserID INT AUTO_INCREMENT PRIMARY KEY,
  FixedAssetReconciliationID INT,
  FixedAssetLocationID INT,
  StaffMemberID INT,
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

CREATE TABLE FixedAssetRecAsset (
  FixedAssetRecAssetID INT AUTO_INCREMENT PRIMARY KEY,
  FixedAssetReconciliationID INT,
  EnteredLocationID INT,
  AssetID INT,
  IsActive TINYINT(1) NOT NULL,
  IsDeleted TINYINT(1) NOT NULL
);

-- FixedAssetSearch(ViewDefID, IncludeActive, IncludeInactive, IncludeSold): AssetID and the view's
-- fields (the ViewDefField names that are real FixedAsset columns) of the undeleted assets whose id
-- is not 0, the active ones when IncludeActive and the inactive ones when IncludeInactive, only the
-- unsold ones (SoldDate = 1900-01-01, GlobalConstants.MinimumDate) unless IncludeSold.
DELIMITER //
CREATE PROCEDURE FixedAssetSearch(IN pViewDefID INT, IN pIncludeActive TINYINT(1),
                                  IN pIncludeInactive TINYINT(1), IN pIncludeSold TINYINT(1))
BEGIN
  CALL ViewDefSelect(pViewDefID, 'FixedAsset', 'AssetID');
  SET @FixedAssetSearchSql = CONCAT(@ViewDefSelect, ' AND (? OR SoldDate = ?)');
  PREPARE FixedAssetSearchStmt FROM @FixedAssetSearchSql;
  EXECUTE FixedAssetSearchStmt USING pIncludeActive, pIncludeInactive, pIncludeSold, '1900-01-01';
  DEALLOCATE PREPARE FixedAssetSearchStmt;
END //
DELIMITER ;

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

