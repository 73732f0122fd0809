-- Schema of the DNA database (DNA.db); SQLiteDatabaseProvider creates the database from it when the file is missing.

CREATE TABLE Entities (EntityID INTEGER PRIMARY KEY, EntityName TEXT NOT NULL UNIQUE, TableName TEXT NOT NULL);

CREATE TABLE DeviceTypes (DeviceTypeID INTEGER PRIMARY KEY, TypeName TEXT NOT NULL);
CREATE TABLE AttributeTypes (AttributeTypeID INTEGER PRIMARY KEY, TypeName TEXT NOT NULL);
CREATE TABLE AttributeNames (AttributeNameID INTEGER PRIMARY KEY, AttributeName TEXT NOT NULL, AttributeTypeID INTEGER);

CREATE TABLE Devices (DeviceID TEXT PRIMARY KEY, DeviceTypeID INTEGER, Name TEXT, ClassGuid TEXT, PNPClass TEXT, PNPDeviceID TEXT, Model TEXT, Manufacturer TEXT, Vendor TEXT);
CREATE TABLE DeviceAttributes (DeviceAttributeID INTEGER PRIMARY KEY AUTOINCREMENT, AttributeNameID INTEGER, DeviceID TEXT, DefaultValue TEXT);
CREATE TABLE DeviceConfigurations (DeviceConfigID INTEGER PRIMARY KEY AUTOINCREMENT, DeviceID TEXT, DependentDeviceID TEXT);
CREATE TABLE DeviceConnections (DeviceConfigID INTEGER, ConnectionType INTEGER, Address TEXT, OrderID INTEGER, PRIMARY KEY (DeviceConfigID, ConnectionType));
CREATE TABLE DeviceSettings (DeviceSettingID INTEGER PRIMARY KEY AUTOINCREMENT, DeviceAttributeID INTEGER, TimeStamp TEXT, DeviceInstanceID TEXT, SettingValue TEXT);

CREATE TABLE SolutionTypes (SolutionTypeID INTEGER PRIMARY KEY, TypeName TEXT NOT NULL);
CREATE TABLE Solutions (SolutionID INTEGER PRIMARY KEY, Name TEXT, Description TEXT, SolutionTypeID INTEGER, DeviceTypeID INTEGER, Rank INTEGER);
CREATE TABLE Processes (ProcessID INTEGER PRIMARY KEY, ProcessName TEXT);
CREATE TABLE Actions (ActionID INTEGER PRIMARY KEY, ActionName TEXT, ActionTypeID INTEGER, ActionCommand TEXT, CommandParameters TEXT, InProcess INTEGER, MessageCode TEXT, OperationType TEXT);
CREATE TABLE ProcessActions (ProcessID INTEGER, ActionID INTEGER, ProcessActionSequenceID INTEGER, PRIMARY KEY (ProcessID, ActionID));
CREATE TABLE SolutionSequences (SolutionSequenceID INTEGER PRIMARY KEY, SolutionID INTEGER, SequenceID INTEGER, ProcessID INTEGER);
CREATE TABLE ActionParameters (ActionID INTEGER, ParameterName TEXT, ParameterValue TEXT, PRIMARY KEY (ActionID, ParameterName));

CREATE TABLE SolutionTransactions (TransactionID INTEGER PRIMARY KEY, SolutionID INTEGER, DeviceID TEXT, DeviceInstanceID TEXT, Status INTEGER, OperatedCommands TEXT, PersonExecute TEXT, ResultLogs TEXT, TimeStart TEXT, TimeEnd TEXT);
CREATE TABLE TroubleshootingLogs (TroubleshootingID INTEGER PRIMARY KEY, TransactionID INTEGER, Status INTEGER, DeviceConfigID INTEGER, SolutionSequenceID INTEGER, ActionID INTEGER, TimeStart TEXT, TimeEnd TEXT, ActionPerson TEXT, Logs TEXT);

CREATE VIEW vwDeviceAttributes AS
SELECT a.DeviceAttributeID, a.AttributeNameID, n.AttributeName, a.DeviceID, a.DefaultValue
FROM DeviceAttributes a JOIN AttributeNames n ON n.AttributeNameID = a.AttributeNameID;

-- A configuration without a connection shows ConnectionType -1
CREATE VIEW vwDeviceConfigurations AS
SELECT c.DeviceConfigID, c.DeviceID, c.DependentDeviceID, IFNULL(n.ConnectionType, -1) AS ConnectionType, n.Address, n.OrderID
FROM DeviceConfigurations c LEFT JOIN DeviceConnections n ON n.DeviceConfigID = c.DeviceConfigID;

CREATE VIEW DeviceBasicView AS
SELECT d.DeviceID, d.DeviceTypeID, t.TypeName AS DeviceType, d.Name, d.ClassGuid, d.PNPClass, d.PNPDeviceID, d.Model, d.Manufacturer, d.Vendor
FROM Devices d LEFT JOIN DeviceTypes t ON t.DeviceTypeID = d.DeviceTypeID;

-- The solutions of each device's type, and the generic solutions of device type 0 with no device
CREATE VIEW DeviceSolutionView AS
SELECT d.DeviceID, s.SolutionID, s.SolutionTypeID, s.DeviceTypeID, s.Name, s.Description, s.Rank
FROM Devices d JOIN Solutions s ON s.DeviceTypeID = d.DeviceTypeID
UNION ALL
SELECT NULL, SolutionID, SolutionTypeID, DeviceTypeID, Name, Description, Rank FROM Solutions WHERE DeviceTypeID = 0;

-- Each solution with its sequences, their processes and the actions of each process
CREATE VIEW SolutionActionView AS
SELECT s.SolutionID, q.SolutionSequenceID, q.SequenceID, q.ProcessID, a.ActionID, s.Name AS SolutionName, s.SolutionTypeID, s.DeviceTypeID, a.ActionTypeID, t.TypeName AS DeviceTypeName,
    s.Description, a.ActionName, p.ProcessName, a.OperationType, s.Rank, pa.ProcessActionSequenceID, a.InProcess, a.MessageCode, a.ActionCommand, a.CommandParameters
FROM Solutions s
LEFT JOIN DeviceTypes t ON t.DeviceTypeID = s.DeviceTypeID
LEFT JOIN SolutionSequences q ON q.SolutionID = s.SolutionID
LEFT JOIN Processes p ON p.ProcessID = q.ProcessID
LEFT JOIN ProcessActions pa ON pa.ProcessID = q.ProcessID
LEFT JOIN Actions a ON a.ActionID = pa.ActionID;

INSERT INTO Entities (EntityID, EntityName, TableName) VALUES
(1, 'Device', 'Devices'),
(2, 'DeviceAttribute', 'DeviceAttributes'),
(3, 'DeviceConfiguration', 'DeviceConfigurations'),
(4, 'DeviceConnection', 'DeviceConnections'),
(5, 'DeviceSetting', 'DeviceSettings'),
(6, 'DeviceBasicView', 'DeviceBasicView'),
(7, 'Solution', 'Solutions'),
(8, 'SolutionType', 'SolutionTypes'),
(9, 'SolutionSequence', 'SolutionSequences'),
(10, 'ActionParameter', 'ActionParameters'),
(11, 'SolutionActionView', 'SolutionActionView'),
(12, 'DeviceSolutionView', 'DeviceSolutionView'),
(13, 'SolutionTransaction', 'SolutionTransactions'),
(14, 'TroubleshootingLog', 'TroubleshootingLogs');
