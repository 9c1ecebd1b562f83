CREATE PROCEDURE [dbo].[cs_Posts_Get]
	@SectionID int
AS
SELECT PostID, Subject, Body FROM [dbo].[cs_Posts] WHERE SectionID = @SectionID
GO
