CREATE TABLE [dbo].[aspnet_Applications] (ApplicationId uniqueidentifier NOT NULL PRIMARY KEY, ApplicationName nvarchar(256) NOT NULL)
GO
