-- Schema of the local offline database as the patches under Database/Migrations leave it;
-- the runner registers those patches as applied right after this script.

CREATE TABLE IF NOT EXISTS [MigrationHistory]
(
	[Id] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
	[Version] NVARCHAR(255),
    [Deleted] BOOLEAN NOT NULL DEFAULT(FALSE),
	[UpdateDate] DATETIME NULL,
    [CreateDate] DATETIME NOT NULL DEFAULT (DATETIME('now', 'utc'))
);

CREATE TABLE IF NOT EXISTS [Users]
(
    [Id] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    [RemoteId] INTEGER NULL,
    [Name] NVARCHAR(255) NULL,
    [Json] TEXT NULL,
    [Email] NVARCHAR(255) NULL,
    [Deleted] BOOLEAN NOT NULL DEFAULT(FALSE),
    [UpdateDate] DATETIME NULL,
    [CreateDate] DATETIME NOT NULL DEFAULT (DATETIME('now', 'utc'))
);
CREATE INDEX IF NOT EXISTS IX_Users_RemoteId ON [Users]([RemoteId]);

CREATE TABLE IF NOT EXISTS [Customers]
(
    [Id] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    [RemoteId] INTEGER NULL,
    [Name] NVARCHAR(255) NULL,
    [Json] TEXT NULL,
    [WalkIn] BOOLEAN NOT NULL DEFAULT(FALSE),
    [MainPhone] NVARCHAR(255) NULL,
    [Deleted] BOOLEAN NOT NULL DEFAULT(FALSE),
    [UpdateDate] DATETIME NULL,
    [CreateDate] DATETIME NOT NULL DEFAULT (DATETIME('now', 'utc'))
);
CREATE INDEX IF NOT EXISTS IX_Customers_RemoteId ON [Customers]([RemoteId]);

CREATE TABLE IF NOT EXISTS [CustomerPriceLevels]
(
    [Id] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    [RemoteId] INTEGER NULL,
    [Json] TEXT NULL,
    [CustomerId] INTEGER NOT NULL,
    [ItemId] INTEGER NULL,
    [Deleted] BOOLEAN NOT NULL DEFAULT(FALSE),
    [UpdateDate] DATETIME NULL,
    [CreateDate] DATETIME NOT NULL DEFAULT (DATETIME('now', 'utc'))
);
CREATE INDEX IF NOT EXISTS IX_CustomerPriceLevels_RemoteId ON [CustomerPriceLevels]([RemoteId]);

CREATE TABLE IF NOT EXISTS [SellingItems]
(
    [Id] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    [RemoteId] INTEGER NULL,
    [Name] NVARCHAR(255) NULL,
    [Json] TEXT NULL,
    [Description] TEXT NULL,
    [IsMisc] BOOLEAN NOT NULL DEFAULT(FALSE),
    [Deleted] BOOLEAN NOT NULL DEFAULT(FALSE),
    [UpdateDate] DATETIME NULL,
    [CreateDate] DATETIME NOT NULL DEFAULT (DATETIME('now', 'utc'))
);
CREATE INDEX IF NOT EXISTS IX_SellingItems_RemoteId ON [SellingItems]([RemoteId]);

CREATE TABLE IF NOT EXISTS [ItemBarcodes]
(
    [Id] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    [RemoteId] INTEGER NULL,
    [Barcode] NVARCHAR(255) NULL,
    [ItemId] INTEGER NOT NULL,
    [Json] TEXT NULL,
    [Deleted] BOOLEAN NOT NULL DEFAULT(FALSE),
    [UpdateDate] DATETIME NULL,
    [CreateDate] DATETIME NOT NULL DEFAULT (DATETIME('now', 'utc'))
);
CREATE INDEX IF NOT EXISTS IX_ItemBarcodes_RemoteId ON [ItemBarcodes]([RemoteId]);

CREATE TABLE IF NOT EXISTS [SaleRepresentatives]
(
    [Id] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    [RemoteId] INTEGER NULL,
    [Name] NVARCHAR(255) NULL,
    [Json] TEXT NULL,
    [Deleted] BOOLEAN NOT NULL DEFAULT(FALSE),
    [UpdateDate] DATETIME NULL,
    [CreateDate] DATETIME NOT NULL DEFAULT (DATETIME('now', 'utc'))
);
CREATE INDEX IF NOT EXISTS IX_SaleRepresentatives_RemoteId ON [SaleRepresentatives]([RemoteId]);

CREATE TABLE IF NOT EXISTS [TaxCodes]
(
    [Id] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    [RemoteId] INTEGER NULL,
    [Name] NVARCHAR(255) NULL,
    [Json] TEXT NULL,
    [Deleted] BOOLEAN NOT NULL DEFAULT(FALSE),
    [UpdateDate] DATETIME NULL,
    [CreateDate] DATETIME NOT NULL DEFAULT (DATETIME('now', 'utc'))
);
CREATE INDEX IF NOT EXISTS IX_TaxCodes_RemoteId ON [TaxCodes]([RemoteId]);

CREATE TABLE IF NOT EXISTS [TaxItems]
(
    [Id] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    [RemoteId] INTEGER NULL,
    [Name] NVARCHAR(255) NULL,
    [Json] TEXT NULL,
    [Deleted] BOOLEAN NOT NULL DEFAULT(FALSE),
    [UpdateDate] DATETIME NULL,
    [CreateDate] DATETIME NOT NULL DEFAULT (DATETIME('now', 'utc'))
);
CREATE INDEX IF NOT EXISTS IX_TaxItems_RemoteId ON [TaxItems]([RemoteId]);

CREATE TABLE IF NOT EXISTS [Warehouses]
(
    [Id] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    [RemoteId] INTEGER NULL,
    [Name] NVARCHAR(255) NULL,
    [Json] TEXT NULL,
    [Deleted] BOOLEAN NOT NULL DEFAULT(FALSE),
    [UpdateDate] DATETIME NULL,
    [CreateDate] DATETIME NOT NULL DEFAULT (DATETIME('now', 'utc'))
);
CREATE INDEX IF NOT EXISTS IX_Warehouses_RemoteId ON [Warehouses]([RemoteId]);

CREATE TABLE IF NOT EXISTS [SaleOrders]
(
    [Id] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    [RemoteId] INTEGER NULL,
    [Name] NVARCHAR(255) NULL,
    [Json] TEXT NULL,
    [SyncedToLive] BOOLEAN NOT NULL DEFAULT(FALSE),
    [MerchantJson] TEXT NULL,
    [SalesModelJson] TEXT NULL,
    [SaveDraft] BOOLEAN NOT NULL DEFAULT(FALSE),
    [TemporaryOrder] BOOLEAN NOT NULL DEFAULT(FALSE),
    [Deleted] BOOLEAN NOT NULL DEFAULT(FALSE),
    [UpdateDate] DATETIME NULL,
    [CreateDate] DATETIME NOT NULL DEFAULT (DATETIME('now', 'utc'))
);
CREATE INDEX IF NOT EXISTS IX_SaleOrders_RemoteId ON [SaleOrders]([RemoteId]);

CREATE TABLE IF NOT EXISTS [SaleOrderMerchantDetails]
(
    [Id] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    [RemoteId] INTEGER NULL,
    [Name] NVARCHAR(255) NULL,
    [Json] TEXT NULL,
    [SyncedToLive] BOOLEAN NOT NULL DEFAULT(FALSE),
    [SaleOrderKey] NVARCHAR(255) NULL,
    [Type] INTEGER NOT NULL DEFAULT(0),
    [Deleted] BOOLEAN NOT NULL DEFAULT(FALSE),
    [UpdateDate] DATETIME NULL,
    [CreateDate] DATETIME NOT NULL DEFAULT (DATETIME('now', 'utc'))
);
CREATE INDEX IF NOT EXISTS IX_SaleOrderMerchantDetails_RemoteId ON [SaleOrderMerchantDetails]([RemoteId]);

CREATE TABLE IF NOT EXISTS [CompanySettings]
(
    [Id] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    [RemoteId] INTEGER NULL,
    [Name] NVARCHAR(255) NULL,
    [Json] TEXT NULL,
    [Deleted] BOOLEAN NOT NULL DEFAULT(FALSE),
    [UpdateDate] DATETIME NULL,
    [CreateDate] DATETIME NOT NULL DEFAULT (DATETIME('now', 'utc'))
);
CREATE INDEX IF NOT EXISTS IX_CompanySettings_RemoteId ON [CompanySettings]([RemoteId]);

CREATE TABLE IF NOT EXISTS [ModuleSettings]
(
    [Id] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    [RemoteId] INTEGER NULL,
    [Name] NVARCHAR(255) NULL,
    [Json] TEXT NULL,
    [Deleted] BOOLEAN NOT NULL DEFAULT(FALSE),
    [UpdateDate] DATETIME NULL,
    [CreateDate] DATETIME NOT NULL DEFAULT (DATETIME('now', 'utc'))
);
CREATE INDEX IF NOT EXISTS IX_ModuleSettings_RemoteId ON [ModuleSettings]([RemoteId]);

CREATE TABLE IF NOT EXISTS [CashRegisters]
(
    [Id] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    [RemoteId] INTEGER NULL,
    [Name] NVARCHAR(255) NULL,
    [Json] TEXT NULL,
    [Deleted] BOOLEAN NOT NULL DEFAULT(FALSE),
    [UpdateDate] DATETIME NULL,
    [CreateDate] DATETIME NOT NULL DEFAULT (DATETIME('now', 'utc'))
);
CREATE INDEX IF NOT EXISTS IX_CashRegisters_RemoteId ON [CashRegisters]([RemoteId]);

CREATE TABLE IF NOT EXISTS [MerchantSettings]
(
    [Id] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    [RemoteId] INTEGER NULL,
    [Name] NVARCHAR(255) NULL,
    [Json] TEXT NULL,
    [Deleted] BOOLEAN NOT NULL DEFAULT(FALSE),
    [UpdateDate] DATETIME NULL,
    [CreateDate] DATETIME NOT NULL DEFAULT (DATETIME('now', 'utc'))
);
CREATE INDEX IF NOT EXISTS IX_MerchantSettings_RemoteId ON [MerchantSettings]([RemoteId]);

CREATE TABLE IF NOT EXISTS [MerchantProviderSettings]
(
    [Id] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    [RemoteId] INTEGER NULL,
    [Name] NVARCHAR(255) NULL,
    [Json] TEXT NULL,
    [ProviderType] INTEGER NOT NULL DEFAULT(0),
    [Deleted] BOOLEAN NOT NULL DEFAULT(FALSE),
    [UpdateDate] DATETIME NULL,
    [CreateDate] DATETIME NOT NULL DEFAULT (DATETIME('now', 'utc'))
);
CREATE INDEX IF NOT EXISTS IX_MerchantProviderSettings_RemoteId ON [MerchantProviderSettings]([RemoteId]);

CREATE TABLE IF NOT EXISTS [GiftCards]
(
    [Id] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    [RemoteId] INTEGER NULL,
    [Name] NVARCHAR(255) NULL,
    [Json] TEXT NULL,
    [Number] NVARCHAR(255) NULL,
    [Deleted] BOOLEAN NOT NULL DEFAULT(FALSE),
    [UpdateDate] DATETIME NULL,
    [CreateDate] DATETIME NOT NULL DEFAULT (DATETIME('now', 'utc'))
);
CREATE INDEX IF NOT EXISTS IX_GiftCards_RemoteId ON [GiftCards]([RemoteId]);

CREATE TABLE IF NOT EXISTS [SyncLogs]
(
    [Id] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    [Name] NVARCHAR(255) NULL,
    [Type] INTEGER NOT NULL DEFAULT(0),
    [LastSyncDate] DATETIME NULL,
    [Deleted] BOOLEAN NOT NULL DEFAULT(FALSE),
    [UpdateDate] DATETIME NULL,
    [CreateDate] DATETIME NOT NULL DEFAULT (DATETIME('now', 'utc'))
);

CREATE INDEX IF NOT EXISTS IX_Customers_MainPhone ON [Customers] ([MainPhone]);
CREATE INDEX IF NOT EXISTS IX_SellingItems_IsMisc ON [SellingItems] ([IsMisc]);
CREATE INDEX IF NOT EXISTS IX_CustomerPriceLevels_CustomerId ON [CustomerPriceLevels]([CustomerId]);
CREATE INDEX IF NOT EXISTS IX_ItemBarcodes_ItemId ON [ItemBarcodes]([ItemId]);

CREATE TABLE IF NOT EXISTS [ChartOfAccounts]
(
    [Id] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
	[RemoteId] INTEGER NULL,
    [Name] NVARCHAR(255) NULL,
    [AccountType] INTEGER NULL,
    [DefaultForType] INTEGER NULL,
    [Json] TEXT NOT NULL,
    [Deleted] BOOLEAN NOT NULL DEFAULT(FALSE),
    [UpdateDate] DATETIME NULL,
    [CreateDate] DATETIME NOT NULL DEFAULT (DATETIME('now', 'utc'))
);
CREATE INDEX IF NOT EXISTS IX_ChartOfAccounts_Id ON [ChartOfAccounts]([Id]);
CREATE INDEX IF NOT EXISTS IX_ChartOfAccounts_RemoteId ON [ChartOfAccounts]([RemoteId]);

CREATE TABLE IF NOT EXISTS [NotificationHistory]
(
    [Id] INTEGER NOT NULL PRIMARY KEY,
	[RemoteId] INTEGER NULL,
    [RemoteUserId] INTEGER NULL,
    [NotificationHistoryType] INTEGER NULL,
    [Deleted] BOOLEAN NOT NULL DEFAULT(FALSE),
    [UpdateDate] DATETIME NULL,
    [CreateDate] DATETIME NOT NULL DEFAULT (DATETIME('now', 'utc'))
);
CREATE INDEX IF NOT EXISTS IX_NotificationHistory_Id ON [NotificationHistory]([Id]);
CREATE INDEX IF NOT EXISTS IX_NotificationHistory_RemoteId ON [NotificationHistory]([RemoteId]);
CREATE INDEX IF NOT EXISTS IX_NotificationHistory_RemoteUserId ON [NotificationHistory]([RemoteUserId]);
CREATE INDEX IF NOT EXISTS IX_NotificationHistory_NotificationHistoryType ON [NotificationHistory]([NotificationHistoryType]);
