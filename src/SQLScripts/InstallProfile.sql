CREATE TABLE [dbo].[aspnet_Profile] (UserId uniqueidentifier NOT NULL PRIMARY KEY, PropertyNames ntext NULL, PropertyValuesString ntext NULL)
GO
