-- MariaDB schema of the coupon tables (the pages were written against SQL Server)
CREATE TABLE IF NOT EXISTS shopCoupon (
  Cid INT AUTO_INCREMENT PRIMARY KEY,
  CouponName VARCHAR(200),
  CouponType INT DEFAULT 0,
  FaceValue DOUBLE DEFAULT 0,
  CountInt INT DEFAULT 0,
  UsedInt INT DEFAULT 0,
  byNum INT DEFAULT 0,
  buyInt DOUBLE DEFAULT 0,
  Noprefix VARCHAR(50),
  BeganNum VARCHAR(10),
  EndNum VARCHAR(10),
  beizhu TEXT,
  isShow TINYINT(1) DEFAULT 0,
  EndTime DATETIME,
  upTime DATETIME,
  ShopTime DATETIME
);
CREATE TABLE IF NOT EXISTS CouponType (CpId INT, reachInt DOUBLE, reduceInt DOUBLE);
CREATE TABLE IF NOT EXISTS detailCoupon (CpId INT, DCode VARCHAR(50));
