-- Accounts: users and password reset requests, with the procedures of the account pages.
CREATE TABLE Users (
    UserId BIGINT AUTO_INCREMENT PRIMARY KEY,
    Name VARCHAR(100) NOT NULL UNIQUE,
    FirstName VARCHAR(100),
    LastName VARCHAR(100),
    EmailId VARCHAR(200),
    Password VARCHAR(200) NOT NULL,
    Description VARCHAR(500)
);

CREATE TABLE ResetLinks (
    RequestId VARCHAR(64) PRIMARY KEY,
    UserId BIGINT NOT NULL,
    ExpiryTime DATETIME NOT NULL,
    FOREIGN KEY (UserId) REFERENCES Users (UserId)
);

DELIMITER //

CREATE PROCEDURE ValidateAndLoadUserInfo(IN p_name VARCHAR(100), IN p_password VARCHAR(200))
BEGIN
    SELECT UserId, Name, FirstName, LastName, EmailId, Description
    FROM Users WHERE Name = p_name AND Password = p_password;
END //

CREATE PROCEDURE AddUser(IN p_name VARCHAR(100), IN p_first VARCHAR(100), IN p_last VARCHAR(100),
                         IN p_email VARCHAR(200), IN p_password VARCHAR(200))
BEGIN
    IF EXISTS (SELECT 1 FROM Users WHERE Name = p_name) THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'The user name is taken.';
    END IF;
    INSERT INTO Users (Name, FirstName, LastName, EmailId, Password)
    VALUES (p_name, p_first, p_last, p_email, p_password);
    SELECT UserId, Name, FirstName, LastName, EmailId, Description FROM Users WHERE UserId = LAST_INSERT_ID();
END //

-- The reset form asks for the user name or e-mail address.
CREATE PROCEDURE AddResetLink(IN p_request VARCHAR(64), IN p_user VARCHAR(200), IN p_expiry DATETIME)
BEGIN
    INSERT INTO ResetLinks (RequestId, UserId, ExpiryTime)
    SELECT p_request, UserId, p_expiry FROM Users WHERE Name = p_user OR EmailId = p_user LIMIT 1;
    IF ROW_COUNT() = 0 THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'No such user.';
    END IF;
END //

CREATE PROCEDURE GetResetLink(IN p_request VARCHAR(64))
BEGIN
    SELECT ExpiryTime, UserId FROM ResetLinks WHERE RequestId = p_request;
END //

CREATE PROCEDURE UpdateUserPassword(IN p_user BIGINT, IN p_password VARCHAR(200))
BEGIN
    UPDATE Users SET Password = p_password WHERE UserId = p_user;
    SELECT UserId, Name, FirstName, LastName, EmailId, Description FROM Users WHERE UserId = p_user;
END //

DELIMITER ;
