ALTER TABLE [dbo].[aspnet_Membership] ADD IsApproved bit NOT NULL DEFAULT 1
GO
