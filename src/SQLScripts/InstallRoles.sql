CREATE TABLE [dbo].[aspnet_Roles] (RoleName nvarchar(256) NOT NULL PRIMARY KEY)
GO
CREATE TABLE [dbo].[aspnet_UsersInRoles] (UserId uniqueidentifier NOT NULL, RoleName nvarchar(256) NOT NULL)
GO
