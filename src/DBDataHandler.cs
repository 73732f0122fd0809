/*
 * Wraps static DNADBUtilities calls to read device, attribute and solution data and to save JSON
 * payloads to the database. The constructor sets up the database connection whenever an instance
 * is created. Each save method first checks the payload with IsValidJSONData under a type label.
 * List-based saves then deserialize the payload into model objects and store them one at a time,
 * stopping at the first failure. SaveDeviceCollectionToDB splits one combined payload into
 * sections and sends each to the matching save method, recording its failures in the static
 * ResultItem.
 */
namespace IXVEVO.Vision.Dirctr.DNA.DBHndl {
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using IXVEVO.Vision.Models.DNA;
    using IXVEVO.Vision.Utils.Logging;

    public class DBDataHandler {
        /// <summary>
        /// Static, so one value is shared by every instance. Only SaveDeviceCollectionToDB sets it,
        /// and only on failure, so after a successful call it still holds whatever an earlier call
        /// left there.
        /// </summary>
        public static LogItem ResultItem {
            get;
            private set;
        }

        /// <summary>
        /// Runs the connection setup each time an instance is constructed.
        /// </summary>
        public DBDataHandler() {
            DNADBUtilities.SetupDBConnection();
        }

        public List<DeviceType> GetAllDeviceTypeFromDB() {
            return DNADBUtilities.GetDeviceTypes();
        }

        public List<AttributeType> GetAllAttributeTypeFromDB() {
            return DNADBUtilities.GetAttributeTypes();
        }

        public List<AttributeName> GetAllAttributeNameFromDB() {
            return DNADBUtilities.GetAttributeNames();
        }

        public List<string> GetAllDeviceIDsFromDB() {
            return DNADBUtilities.GetAllDeviceIDs();
        }

        public DBDevice GetDeviceBasicInfoFromDB(string deviceID) {
            return DNADBUtilities.GetDevicesFromDB(deviceID);
        }

        public List<DeviceAttribute> GetDeviceAttributesFromDB(string deviceID) {
            return DNADBUtilities.GetDeviceAttributes(deviceID);
        }

        public List<DeviceConfiguration> GetDeviceConfigurationsFromDB(string deviceID) {
            return DNADBUtilities.GetDeviceConfigurations(deviceID);
        }

        public List<IList<DeviceConfiguration>> GetDeviceConfigurations(string deviceID) {
            return DNADBUtilities.GetDeviceConfigurationList(deviceID);
        }

        /// <summary>
        /// Expects a JSON object whose values are JSON strings, for example
        /// {"Device":"[...]","Configuration":"[...]"}. A null or blank input returns false without
        /// logging anything.
        /// </summary>
        public bool SaveDeviceCollectionToDB(string collectionJSONData) {
            bool result = false;
            if (collectionJSONData == null || collectionJSONData.Trim().Length == 0) {
                return result;
            }
            Dictionary<string, string> collection = null;
            try {
                collection = JsonConvert.DeserializeObject<Dictionary<string, string>>(collectionJSONData);
                // The key check is case-sensitive, but the switch below is not. A payload whose
                // only device key is "device" therefore fails here and logs an error.
                if (collection == null || collection.Count == 0 || !collection.ContainsKey("Device")) {
                    ResultItem = logger.Error(900000, "Can't save device collection due to missing device data", 0d);
                    return result;
                }
                // Keys are visited in dictionary order, and unknown keys are skipped with result
                // unchanged. The loop stops at the first section that fails, and sections saved
                // before it stay saved. For example, Device succeeding and then Configuration
                // failing returns false without reaching later keys.
                foreach (string key in collection.Keys) {
                    // Trimming and lowercasing lets keys such as " Attribute " or "CONFIGURATION"
                    // reach their cases.
                    switch (key.Trim().ToLower()) {
                    case "device":
                        result = SaveDeviceInfoToDB(collection[key]);
                        break;
                    case "attribute":
                        result = SaveDeviceAttributesToDB(collection[key]);
                        break;
                    case "configuration":
                        result = SaveDeviceConfigurationsToDB(collection[key]);
                        break;
                    case "instancesetting":
                        result = SaveDeviceInstananceSettingsToDB(collection[key]);
                        break;
                    default:
                        continue;
                    }
                    if (!result) {
                        break;
                    }
                }
            } catch (Exception ex) {
                // Deserialization errors and exceptions thrown from any section save both end
                // here. They are reported as a false result, and the message is stored in
                // ResultItem.
                result = false;
                ResultItem = logger.Error(900000, "Can't save device collection due to " + ex.Message, 0d);
            }
            return result;
        }

        public bool SaveDeviceInfoToDB(string deviceJSONData) {
            bool result = false;
            if (!DNADBUtilities.IsValidJSONData("Device", deviceJSONData)) {
                return result;
            }
            // Devices are saved in list order. Because result starts as false, an empty list such
            // as "[]" that passes validation returns false. When this method is called directly,
            // exceptions from deserialization or saving propagate to the caller.
            foreach (DBDevice device in JsonConvert.DeserializeObject<List<DBDevice>>(deviceJSONData)) {
                result = DNADBUtilities.SaveDeviceBasicDataToDB(device);
                if (!result) {
                    break;
                }
            }
            return result;
        }

        public bool SaveDeviceAttributesToDB(string attributeJSONData) {
            bool result = false;
            if (!DNADBUtilities.IsValidJSONData("DeviceAttribute", attributeJSONData)) {
                return result;
            }
            // The attribute JSON is passed as a whole string, not deserialized here, so per-item
            // handling is left to the utility.
            result = DNADBUtilities.SaveDeviceAttributeDataToDB(attributeJSONData);
            return result;
        }

        public bool SaveDeviceConfigurationsToDB(string configJSONData) {
            bool result = false;
            if (!DNADBUtilities.IsValidJSONData("DeviceConfiguration", configJSONData)) {
                return result;
            }
            // Same pattern as the device save: each configuration is saved in turn, the loop stops
            // at the first false, and an empty list returns false.
            foreach (DeviceConfiguration configuration in JsonConvert.DeserializeObject<List<DeviceConfiguration>>(configJSONData)) {
                result = DNADBUtilities.SaveDeviceConfigurationDataToDB(configuration);
                if (!result) {
                    break;
                }
            }
            return result;
        }

        public bool SaveDeviceInstananceSettingsToDB(string instanceJSONData) {
            bool result = false;
            if (!DNADBUtilities.IsValidJSONData("DeviceSetting", instanceJSONData)) {
                return result;
            }
            // Like attributes, settings are handed over as the raw JSON string.
            result = DNADBUtilities.SaveDeviceSettingDataToDB(instanceJSONData);
            return result;
        }

        public List<SolutionType> GetAllSolutionTypeFromDB() {
            return DNADBUtilities.GetSolutionTypes();
        }

        public List<ActionParameter> GetDefaultActionParameters(int actionID) {
            return DNADBUtilities.GetActionParameters(actionID);
        }

        /// <summary>
        /// The three ids are passed unchanged, and filtering happens in the utility.
        /// </summary>
        public List<Solution> CollectionSolutionFromDB(int deviceTypeID, int solutionID, int solutionTypeID) {
            return DNADBUtilities.GetSolutionDataFromDB(deviceTypeID, solutionID, solutionTypeID);
        }

        public List<SolutionSequence> GenerateActionSequences(int solutionID) {
            return DNADBUtilities.GetSolutionSequencesFromDB(solutionID);
        }

        public List<Solution> GetAllSolutionForDevice(string deviceID) {
            return DNADBUtilities.GetAllSolutionsForDevice(deviceID);
        }

        public List<SolutionAction> GetDeviceSolutionActions(string deviceID, int solutionTypeID) {
            return DNADBUtilities.GetDeviceSolutionActions(deviceID, solutionTypeID);
        }

        public bool SaveSolutionTransactions(string solutionTransJSON) {
            bool result = false;
            if (!DNADBUtilities.IsValidJSONData("SolutionTransaction", solutionTransJSON)) {
                return result;
            }
            // The save call returns a number rather than a bool. Only a value above zero counts as
            // success, so 0 or a negative value ends the loop with false.
            foreach (SolutionTransaction transaction in JsonConvert.DeserializeObject<List<SolutionTransaction>>(solutionTransJSON)) {
                // Resetting result on each pass makes the return value reflect the latest
                // transaction only.
                result = false;
                if (DNADBUtilities.SaveSolutionTransactionToDB(transaction) > 0) {
                    result = true;
                } else {
                    break;
                }
            }
            return result;
        }

        public bool SaveTroubleshootingLogs(string troublelogJSON) {
            bool result = false;
            if (!DNADBUtilities.IsValidJSONData("TroubleshootingLog", troublelogJSON)) {
                return result;
            }
            // Logs are saved in list order, stopping at the first false, and an empty list yields
            // false.
            foreach (TroubleshootingLog log in JsonConvert.DeserializeObject<List<TroubleshootingLog>>(troublelogJSON)) {
                result = DNADBUtilities.SaveTroubleShootingLogToDB(log);
                if (!result) {
                    break;
                }
            }
            return result;
        }

        public bool SaveSolutionExecutions(string solutionExecutionJSON) {
            bool result = false;
            if (!DNADBUtilities.IsValidJSONData("SolutionExecution", solutionExecutionJSON)) {
                return result;
            }
            // Same stop-at-first-failure loop, over execution results.
            foreach (ExecutionResult execution in JsonConvert.DeserializeObject<List<ExecutionResult>>(solutionExecutionJSON)) {
                result = DNADBUtilities.SaveSolutionExecutionsToDB(execution);
                if (!result) {
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Created once per type and shared by all instances. Here it supplies the LogItem values
        /// stored in ResultItem.
        /// </summary>
        private static ILogger logger = new LoggerEngine("IXVEVO.Vision.Dirctr.DNA.DBHndl.DBDataHandler");
    }
}
