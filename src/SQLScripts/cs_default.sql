INSERT INTO [dbo].[aspnet_Roles] (RoleName) VALUES ('SystemAdministrator');
INSERT INTO [dbo].[aspnet_Roles] (RoleName) VALUES ('Everyone');
GO
