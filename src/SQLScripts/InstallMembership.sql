CREATE TABLE [dbo].[aspnet_Users] (UserId uniqueidentifier NOT NULL PRIMARY KEY, ApplicationId uniqueidentifier NOT NULL, UserName nvarchar(256) NOT NULL)
GO
CREATE TABLE [dbo].[aspnet_Membership] (UserId uniqueidentifier NOT NULL PRIMARY KEY, Password nvarchar(128) NOT NULL, PasswordFormat int NOT NULL, PasswordSalt nvarchar(128) NOT NULL, Email nvarchar(256) NULL)
GO
