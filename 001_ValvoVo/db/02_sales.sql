-- Sales: stores by region and city, daily sales by category (APP, ACC, OTHER), rent rates,
-- target sales and fiscal periods, with the procedures of the sales pages.
CREATE TABLE Regions (RegionId INT PRIMARY KEY, RegionName VARCHAR(100) NOT NULL);

CREATE TABLE Cities (CityId INT PRIMARY KEY, CityName VARCHAR(100) NOT NULL);

CREATE TABLE Stores (
    Store_code INT PRIMARY KEY,
    Store VARCHAR(100) NOT NULL,
    RegionId INT REFERENCES Regions (RegionId),
    CityId INT REFERENCES Cities (CityId)
);

CREATE TABLE Sales (
    Store_Code INT NOT NULL REFERENCES Stores (Store_code),
    TransDate DATE NOT NULL,
    Retail_Cat1 VARCHAR(10) NOT NULL,
    Total DECIMAL(14, 2) NOT NULL,
    INDEX (Store_Code, TransDate)
);

-- Rent rates of a store; each one is also a term of the store's target sales.
CREATE TABLE SPPercent (
    ID INT AUTO_INCREMENT PRIMARY KEY,
    FromDate DATE NOT NULL,
    ToDate DATE NOT NULL,
    BPPercent DECIMAL(10, 6) NOT NULL,
    Comments VARCHAR(500),
    Category VARCHAR(10),
    IsActive INT NOT NULL DEFAULT 1,
    Store_Code INT NOT NULL
);

CREATE TABLE TargetSales (
    Store_Code INT NOT NULL,
    StartDate DATE NOT NULL,
    EndDate DATE NOT NULL,
    TargetSales DECIMAL(14, 2) NOT NULL,
    TargetRent DECIMAL(14, 2) NOT NULL,
    BPPercent DECIMAL(10, 6) NOT NULL,
    PRIMARY KEY (Store_Code, StartDate, EndDate)
);

CREATE TABLE FiscalReport (
    ID INT AUTO_INCREMENT PRIMARY KEY,
    FiscalYear INT NOT NULL,
    FiscalNumber INT NOT NULL,
    StartDate DATE NOT NULL,
    EndDate DATE NOT NULL,
    FiscalPeriod VARCHAR(100)
);

DELIMITER //

-- Dates come from text boxes as MM/dd/yyyy (the date pickers) or yyyy-MM-dd.
CREATE FUNCTION ParseDate(p VARCHAR(30)) RETURNS DATE DETERMINISTIC
BEGIN
    RETURN IF(p LIKE '%/%', STR_TO_DATE(p, '%m/%d/%Y'), CAST(p AS DATE));
END //

CREATE FUNCTION ShowDate(d DATE) RETURNS VARCHAR(10) DETERMINISTIC
BEGIN
    RETURN DATE_FORMAT(d, '%m/%d/%Y');
END //

CREATE PROCEDURE SP_RetrieveStore()
BEGIN
    SELECT Store_code, Store FROM Stores ORDER BY Store;
    SELECT DISTINCT Retail_Cat1 FROM Sales ORDER BY Retail_Cat1;
END //

-- Per category totals of the month, the rates in effect that month, and the rate periods cut to the month.
CREATE PROCEDURE testBPPCalculate(IN p_store VARCHAR(20), IN p_year INT, IN p_month INT)
BEGIN
    DECLARE first_day DATE DEFAULT MAKEDATE(p_year, 1) + INTERVAL (p_month - 1) MONTH;
    DECLARE last_day DATE DEFAULT LAST_DAY(first_day);
    SELECT c.Retail_Cat1, COALESCE(SUM(s.Total), 0) AS Total, '' AS Rent
    FROM (SELECT 1 AS n, 'APP' AS Retail_Cat1 UNION ALL SELECT 2, 'ACC' UNION ALL SELECT 3, 'OTHER') c
    LEFT JOIN Sales s ON s.Retail_Cat1 = c.Retail_Cat1 AND s.Store_Code = p_store
        AND s.TransDate BETWEEN first_day AND last_day
    GROUP BY c.n, c.Retail_Cat1 ORDER BY c.n;
    SELECT ShowDate(FromDate) AS FromDate, ShowDate(ToDate) AS ToDate, BPPercent
    FROM SPPercent WHERE Store_Code = p_store AND FromDate <= last_day AND ToDate >= first_day ORDER BY FromDate;
    SELECT GREATEST(FromDate, first_day) AS StartDate, LEAST(ToDate, last_day) AS EndDate, BPPercent
    FROM SPPercent WHERE Store_Code = p_store AND FromDate <= last_day AND ToDate >= first_day ORDER BY FromDate;
END //

CREATE PROCEDURE GetSumOfTotalByDates(IN p_start DATETIME, IN p_end DATETIME, IN p_store VARCHAR(20), IN p_cat VARCHAR(10))
BEGIN
    SELECT SUM(Total) AS Total FROM Sales
    WHERE Store_Code = p_store AND Retail_Cat1 = p_cat AND TransDate BETWEEN DATE(p_start) AND DATE(p_end);
END //

CREATE PROCEDURE Value_by_Transdate(IN arg_store_code INT, IN arg_trans_date DATETIME, IN arg_cat_type VARCHAR(10))
BEGIN
    SELECT Retail_Cat1 AS Column1, SUM(Total) AS Column2 FROM Sales
    WHERE Store_Code = arg_store_code AND TransDate = DATE(arg_trans_date) GROUP BY Retail_Cat1
    UNION ALL
    SELECT 'ALL', SUM(Total) FROM Sales
    WHERE Store_Code = arg_store_code AND TransDate = DATE(arg_trans_date) HAVING COUNT(*) > 0;
END //

-- UPercent is the rate as the user types it: the digits after "0.".
CREATE PROCEDURE GetUsersPercent(IN p_store VARCHAR(20), IN p_month INT, IN p_year INT)
BEGIN
    DECLARE first_day DATE DEFAULT MAKEDATE(p_year, 1) + INTERVAL (p_month - 1) MONTH;
    SELECT ID, ShowDate(FromDate) AS FromDate, ShowDate(ToDate) AS ToDate, Category, BPPercent,
           SUBSTRING(TRIM(TRAILING '0' FROM CAST(BPPercent AS CHAR)), 3) AS UPercent, Comments
    FROM SPPercent
    WHERE Store_Code = p_store AND FromDate <= LAST_DAY(first_day) AND ToDate >= first_day ORDER BY FromDate, ID;
END //

CREATE PROCEDURE AddSPPercent(IN p_from VARCHAR(30), IN p_to VARCHAR(30), IN p_percent VARCHAR(30), IN p_comments VARCHAR(500),
                              IN p_category VARCHAR(10), IN p_active INT, IN p_store VARCHAR(20))
BEGIN
    INSERT INTO SPPercent (FromDate, ToDate, BPPercent, Comments, Category, IsActive, Store_Code)
    VALUES (ParseDate(p_from), ParseDate(p_to), p_percent, p_comments, p_category, p_active, p_store);
END //

CREATE PROCEDURE UpdateSPPercent(IN p_id INT, IN p_from VARCHAR(30), IN p_to VARCHAR(30), IN p_percent VARCHAR(30),
                                 IN p_comments VARCHAR(500), IN p_category VARCHAR(10), IN p_active INT, IN p_store VARCHAR(20))
BEGIN
    UPDATE SPPercent SET FromDate = ParseDate(p_from), ToDate = ParseDate(p_to), BPPercent = p_percent,
        Comments = p_comments, Category = p_category, IsActive = p_active, Store_Code = p_store
    WHERE ID = p_id;
END //

CREATE PROCEDURE DeleteSPPercent(IN p_id INT)
BEGIN
    DELETE FROM SPPercent WHERE ID = p_id;
END //

-- BPPercent is the rate, a comma and the term's ID, so that terms with the same rate stay apart in the
-- page's list; the page reads the rate before the comma.
CREATE PROCEDURE SP_BPPvalues1(IN p_store VARCHAR(20))
BEGIN
    SELECT CONCAT(ShowDate(FromDate), '-', ShowDate(ToDate)) AS term, CONCAT(BPPercent, ',', ID) AS BPPercent
    FROM SPPercent WHERE Store_Code = p_store ORDER BY FromDate, ID;
END //

CREATE PROCEDURE GetUserTargetSales(IN p_store VARCHAR(20), IN p_start DATETIME, IN p_end DATETIME)
BEGIN
    SELECT YEAR(StartDate) AS tYear, MONTH(StartDate) AS tMonth, TargetSales, TargetRent
    FROM TargetSales WHERE Store_Code = p_store AND StartDate = DATE(p_start) AND EndDate = DATE(p_end);
END //

CREATE PROCEDURE AddUserTargetSales(IN p_sales DECIMAL(14, 2), IN p_rent DECIMAL(14, 2), IN p_start DATETIME,
                                    IN p_end DATETIME, IN p_percent VARCHAR(30), IN p_store VARCHAR(20))
BEGIN
    REPLACE INTO TargetSales (Store_Code, StartDate, EndDate, TargetSales, TargetRent, BPPercent)
    VALUES (p_store, DATE(p_start), DATE(p_end), p_sales, p_rent, p_percent);
END //

CREATE PROCEDURE GetFiscalReport()
BEGIN
    SELECT ID, FiscalYear, FiscalNumber, FiscalPeriod, ShowDate(StartDate) AS StartDate, ShowDate(EndDate) AS EndDate
    FROM FiscalReport ORDER BY FiscalYear, FiscalNumber, ID;
END //

CREATE PROCEDURE AddFISCALREPORT(IN p_year INT, IN p_number INT, IN p_start VARCHAR(30), IN p_end VARCHAR(30), IN p_period VARCHAR(100))
BEGIN
    INSERT INTO FiscalReport (FiscalYear, FiscalNumber, StartDate, EndDate, FiscalPeriod)
    VALUES (p_year, p_number, ParseDate(p_start), ParseDate(p_end), p_period);
END //

CREATE PROCEDURE UpateFISCALREPORT(IN p_year INT, IN p_number INT, IN p_start VARCHAR(30), IN p_end VARCHAR(30),
                                   IN p_period VARCHAR(100), IN p_id INT)
BEGIN
    UPDATE FiscalReport SET FiscalYear = p_year, FiscalNumber = p_number, StartDate = ParseDate(p_start),
        EndDate = ParseDate(p_end), FiscalPeriod = p_period
    WHERE ID = p_id;
END //

CREATE PROCEDURE DeleteFISCALREPORT(IN p_id INT)
BEGIN
    DELETE FROM FiscalReport WHERE ID = p_id;
END //

CREATE PROCEDURE GetAllAvailableFiscalNumPeriod()
BEGIN
    SELECT DISTINCT FiscalNumber AS FiscanNumId, FiscalNumber AS FiscanNumValue FROM FiscalReport ORDER BY FiscalNumber;
END //

CREATE PROCEDURE GetAllRegion()
BEGIN
    SELECT RegionId, RegionName FROM Regions ORDER BY RegionName;
END //

CREATE PROCEDURE GetAllCity()
BEGIN
    SELECT CityId, CityName FROM Cities ORDER BY CityName;
END //

-- Sales per store of the region and city, in a month of a year (type 1) or a fiscal period (type 2).
CREATE PROCEDURE GetAllSales(IN p_period INT, IN p_year INT, IN p_region INT, IN p_city INT, IN p_type VARCHAR(1))
BEGIN
    DECLARE first_day DATE;
    DECLARE last_day DATE;
    IF p_type = '1' THEN
        SET first_day = MAKEDATE(p_year, 1) + INTERVAL (p_period - 1) MONTH;
        SET last_day = LAST_DAY(first_day);
    ELSE
        SELECT MIN(StartDate), MAX(EndDate) INTO first_day, last_day
        FROM FiscalReport WHERE FiscalNumber = p_period AND FiscalYear = p_year;
    END IF;
    SELECT st.Store_code AS Store_Code, st.Store,
           SUM(IF(s.Retail_Cat1 = 'APP', s.Total, 0)) AS APP, SUM(IF(s.Retail_Cat1 = 'ACC', s.Total, 0)) AS ACC,
           SUM(IF(s.Retail_Cat1 = 'OTHER', s.Total, 0)) AS OTHER, SUM(s.Total) AS Total
    FROM Stores st JOIN Sales s ON s.Store_Code = st.Store_code AND s.TransDate BETWEEN first_day AND last_day
    WHERE st.RegionId = p_region AND st.CityId = p_city
    GROUP BY st.Store_code, st.Store ORDER BY st.Store;
END //

CREATE PROCEDURE GetAllSalesExcel(IN p_month INT, IN p_year INT)
BEGIN
    DECLARE first_day DATE DEFAULT MAKEDATE(p_year, 1) + INTERVAL (p_month - 1) MONTH;
    SELECT st.Store_code AS Store_Code, st.Store, r.RegionName, c.CityName, s.Retail_Cat1, SUM(s.Total) AS Total
    FROM Sales s JOIN Stores st ON st.Store_code = s.Store_Code
    LEFT JOIN Regions r ON r.RegionId = st.RegionId LEFT JOIN Cities c ON c.CityId = st.CityId
    WHERE s.TransDate BETWEEN first_day AND LAST_DAY(first_day)
    GROUP BY st.Store_code, st.Store, r.RegionName, c.CityName, s.Retail_Cat1 ORDER BY st.Store, s.Retail_Cat1;
END //

DELIMITER ;
