-- A small sample catalogue for DNA.db: device types, attribute types and names, a solution type,
-- two solutions of the device type Printer and one generic solution of device type 0,
-- their sequences, processes and actions, and the parameters of one action.
INSERT OR REPLACE INTO DeviceTypes (DeviceTypeID, TypeName) VALUES (1, 'Printer'), (2, 'Scanner'), (3, 'Camera');

INSERT OR REPLACE INTO AttributeTypes (AttributeTypeID, TypeName) VALUES (1, 'Hardware'), (2, 'Setting');
INSERT OR REPLACE INTO AttributeNames (AttributeNameID, AttributeName, AttributeTypeID) VALUES (1, 'SerialNumber', 1), (2, 'Resolution', 2), (3, 'ColorMode', 2);

INSERT OR REPLACE INTO SolutionTypes (SolutionTypeID, TypeName) VALUES (1, 'Repair');
INSERT OR REPLACE INTO Solutions (SolutionID, Name, Description, SolutionTypeID, DeviceTypeID, Rank) VALUES
(1, 'Restart print spooler', 'Stops the print spooler, clears its queue and starts it again', 1, 1, 2),
(2, 'Reinstall printer driver', 'Removes the printer driver and installs it again', 1, 1, 1),
(3, 'Check the cable', 'Asks the user to check the cable of the device', 1, 0, 1);

INSERT OR REPLACE INTO Processes (ProcessID, ProcessName) VALUES (1, 'Stop spooler'), (2, 'Start spooler'), (3, 'Reinstall driver'), (4, 'Check cable');
INSERT OR REPLACE INTO Actions (ActionID, ActionName, ActionTypeID, ActionCommand, CommandParameters, InProcess, MessageCode, OperationType) VALUES
(1, 'Stop service', 1, 'sc', 'stop {ServiceName}', 1, 'MSG001', 'Command'),
(2, 'Clear queue', 1, 'del', '{SpoolFolder}\*.*', 1, 'MSG002', 'Command'),
(3, 'Start service', 1, 'sc', 'start {ServiceName}', 1, 'MSG003', 'Command'),
(4, 'Remove driver', 1, 'pnputil', '/delete-driver {Driver}', 0, 'MSG004', 'Command'),
(5, 'Install driver', 1, 'pnputil', '/add-driver {Driver} /install', 0, 'MSG005', 'Command'),
(6, 'Check cable', 2, NULL, NULL, 0, 'MSG006', 'Message');
INSERT OR REPLACE INTO ProcessActions (ProcessID, ActionID, ProcessActionSequenceID) VALUES (1, 1, 1), (1, 2, 2), (2, 3, 1), (3, 4, 1), (3, 5, 2), (4, 6, 1);
INSERT OR REPLACE INTO SolutionSequences (SolutionSequenceID, SolutionID, SequenceID, ProcessID) VALUES (1, 1, 1, 1), (2, 1, 2, 2), (3, 2, 1, 3), (4, 3, 1, 4);

INSERT OR REPLACE INTO ActionParameters (ActionID, ParameterName, ParameterValue) VALUES (1, 'ServiceName', 'Spooler'), (1, 'Timeout', '30');
