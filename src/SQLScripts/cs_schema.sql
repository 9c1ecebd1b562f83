CREATE TABLE [dbo].[cs_Users] (MembershipID uniqueidentifier NOT NULL PRIMARY KEY, UserName nvarchar(256) NOT NULL)
GO
CREATE TABLE [dbo].[cs_SiteSettings] (ApplicationName nvarchar(256) NOT NULL PRIMARY KEY, SiteConfiguration int NOT NULL)
GO
CREATE TABLE [dbo].[cs_Sections] (SectionID int NOT NULL PRIMARY KEY, Name nvarchar(256) NOT NULL)
GO
CREATE TABLE [dbo].[cs_Posts] (PostID int NOT NULL PRIMARY KEY, SectionID int NOT NULL, UserID uniqueidentifier NOT NULL, Subject nvarchar(256) NOT NULL, Body ntext NULL)
GO
