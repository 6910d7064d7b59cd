-- Schema of the definitions database spyware.db (in the Database folder of the application
-- data folder). Each signature table holds, per spyware id (DataType), its signatures: 8-byte
-- little-endian CRC-64 values in a BLOB, or comma-separated texts each stored with
-- CUtils.EncryptString. Spyware holds the names; Type is the threat level, 1 the most severe.
CREATE TABLE IF NOT EXISTS Spyware(`id` INTEGER PRIMARY KEY, `Name` TEXT, `Alias` TEXT, `Type` INTEGER, `Remark` TEXT);
CREATE TABLE IF NOT EXISTS DatabaseVersion(`Name` TEXT, `Version` INTEGER);
CREATE TABLE IF NOT EXISTS Md5(`DataType` INTEGER, `Value` BLOB);
CREATE TABLE IF NOT EXISTS FileSignature(`DataType` INTEGER, `Value` BLOB);
CREATE TABLE IF NOT EXISTS FilePaths(`DataType` INTEGER, `Value` BLOB);
CREATE TABLE IF NOT EXISTS Folders(`DataType` INTEGER, `Value` BLOB);
CREATE TABLE IF NOT EXISTS Cookies(`DataType` INTEGER, `Value` TEXT);
CREATE TABLE IF NOT EXISTS Registry(`DataType` INTEGER, `Value` TEXT);
