CREATE TABLE IF NOT EXISTS shop_data (ShopID INT PRIMARY KEY, OperationDate DATE);
CREATE TABLE IF NOT EXISTS materials (MaterialID INT PRIMARY KEY, MaterialCode VARCHAR(50), MaterialName VARCHAR(200),
  StockCountUnitRatio DECIMAL(18,4) NOT NULL DEFAULT 1);
-- StockCountType: 1 daily, 2 weekly, 3 monthly
CREATE TABLE IF NOT EXISTS stockcountsetting (ShopID INT, MaterialID INT, StockCountType INT,
  PRIMARY KEY (ShopID, MaterialID, StockCountType));
CREATE TABLE IF NOT EXISTS documenttype (DocumentTypeID INT PRIMARY KEY, DocumentTypeName VARCHAR(50), MovementInStock INT);
INSERT IGNORE INTO documenttype VALUES (1, 'Receive', 1), (2, 'Sale', -1), (3, 'Waste', -1);
CREATE TABLE IF NOT EXISTS docdetail (ShopID INT, DocumentTypeID INT, DocumentDate DATE, MaterialID INT, Amount DECIMAL(18,4));
