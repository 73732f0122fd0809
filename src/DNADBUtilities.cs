using System;
using System.Collections.Generic;
using IXVEVO.Vision.MgrInf;
using IXVEVO.Vision.MgrInf.PDB.SqLite;
using IXVEVO.Vision.MgrInf.DBCom;
using IXVEVO.Vision.Utils.Logging;
using IXVEVO.Vision.Models.DNA;
using Newtonsoft.Json;
using System.Linq;
using System.Data;
using System.IO;
using IXVEVO.Vision.Utils.EnDeCyt;

namespace IXVEVO.Vision.Dirctr.DNA.DBHndl
{
    /// <summary>
    /// Every member is static, so the provider, the DataManager, the cached encryption key and
    /// ResultItem are shared process-wide by all callers of these helpers.
    /// </summary>
    static class DNADBUtilities
    {
        /// <summary>
        /// Declared before the provider initializer so that SetupDBConnection can already log if
        /// setup throws. Every error path in the class calls logger.Error with the same code and
        /// stores the returned item in ResultItem, so callers can tell failures apart only by their
        /// message text.
        /// </summary>
        private static ILogger logger = new LoggerEngine("IXVEVO.Vision.Dirctr.DNA.DBHndl.DNADBUtilities");
        /// <summary>
        /// Set to null before the _dbProvider initializer below. Static field initializers run in
        /// text order, so SetupDBConnection sees DM as null and creates it. If this line were moved
        /// below that initializer, it would reset DM to null after setup, and every entity query
        /// and save through DM would then lose its DataManager.
        /// </summary>
        private static DataManager DM = null;

        /// <summary>
        /// Runs SetupDBConnection during static initialization. _dbProvider is still null at that
        /// point, so the method creates the SQLite provider, assigns the field itself, registers
        /// the provider with DBUtility and builds DM. The value returned here is that same provider
        /// object.
        /// </summary>
        private static IDataBaseProvider _dbProvider = SetupDBConnection();
        /// <summary>
        /// Starts empty and is filled lazily by GetStringForCryption the first time a value must be
        /// encrypted or decrypted. The loaded key is then reused for the rest of the process.
        /// </summary>
        private static string encryptionKey = "";
        /// <summary>
        /// A single AesOperation instance serves both directions; GetStringForCryption picks
        /// Encrypt or Decrypt from its mode argument and always passes encryptionKey.
        /// </summary>
        private static AesOperation cryOperator = new AesOperation();

        /// <summary>
        /// The result item indicate the result of an action
        /// </summary>
        public static LogItem ResultItem { get; private set; }

        /// <summary>
        /// This method sets up the connection for database service
        /// </summary>
        public static IDataBaseProvider SetupDBConnection()
        {
            // Safe to call again. The null checks keep the existing provider and DataManager, and
            // only DBUtility.SetDBProvider runs each time, with the same provider.
            try
            {
                if(_dbProvider == null)
                {
                    _dbProvider = new SQLiteDatabaseProvider();
                }

                DBUtility.SetDBProvider(_dbProvider);

                if(DM == null)
                {
                    DM = new DataManager(_dbProvider);
                }
            }
            catch(Exception ex)
            {
                // On failure, only the exception message is logged. The provider is returned as
                // far as it was built, so it can be null, and DM can also still be null.
                ResultItem = logger.Error(900000, "Can't setup database due to " + ex.Message, 0);
            }

            return _dbProvider;
        }


        /// <summary>
        /// This method gets all device types from database
        /// </summary>

        public static List<DeviceType> GetAllDeviceTypeFromDB()
        {
            // Thin wrapper over GetDeviceTypes, which runs the raw SELECT on DeviceTypes.
            // SaveDeviceBasicDataToDB and GetDeviceTypeFromProperties reach the device types
            // through this name.
            return GetDeviceTypes();
        }

        /// <summary>
        /// This method gets all attribute types from database
        /// </summary>
        public static List<AttributeType> GetAllAttributeTypeFromDB()
        {
            return GetAttributeTypes();
        }

        /// <summary>
        /// This method gets all attribute names from database
        /// </summary>
        public static List<AttributeName> GetAllAttributeNameFromDB()
        {
            return GetAttributeNames();
        }

        /// <summary>
        /// This method gets solution data by device type ID and/or solution ID and/or solution type ID
        /// </summary>
        /// <returns>Return a list of solution</returns>
        /// <param name="deviceTypeID">Device type ID that the solution bound to</param>
        /// <param name="solutionID">Solution ID</param>
        /// <param name="solutionTypeID">Solution type ID</param>
        public static List<Solution> GetSolutionDataFromDB(int deviceTypeID, int solutionID, int solutionTypeID)
        {

            // Builds the filter only from IDs that are positive. A zero or negative ID adds no
            // entry, except SolutionID, which falls back to the string ">=0" so the dictionary
            // always holds a SolutionID entry. Example: (deviceTypeID 3, solutionID 0,
            // solutionTypeID 0) gives {DeviceTypeID: 3, SolutionID: ">=0"}.
            Dictionary<string, object> conditions = new Dictionary<string, object>();
            List<DataRow> dataRows = new List<DataRow>();
            string entityName = "Solution";

            if(solutionTypeID > 0)
            {
                conditions.Add("SolutionTypeID", solutionTypeID);
            }

            if(deviceTypeID > 0)
            {
                conditions.Add("DeviceTypeID", deviceTypeID);
            }

            if(solutionID > 0)
            {
                conditions.Add("SolutionID", solutionID);
            }
            else
            {
                conditions.Add("SolutionID", ">=0");
            }

            dataRows = GetDataRowListFromDB(entityName, conditions);

            return DBUtility.GetInstanceDataFromDataRow<Solution>(dataRows);
        }

        /// <summary>
        /// This method gets all solution sequences of a solution
        /// </summary>
        public static List<SolutionSequence> GetSolutionSequencesFromDB(int solutionID)
        {
            List<SolutionSequence> solutionSequences = new List<SolutionSequence>();
            Dictionary<string, object> conditions = new Dictionary<string, object>();
            string entityName = "SolutionSequence";

            // A non-positive ID records an error and returns an empty list without querying, so
            // callers cannot tell a bad ID from a solution with no sequences except through
            // ResultItem.
            if(solutionID <= 0)
            {
                ResultItem = logger.Error(900000, "Can't get Soultion Sequence due to empty solution ID", 0);
                return solutionSequences;
            }

            conditions.Add("SolutionID", solutionID);
            solutionSequences = DBUtility.GetInstanceDataFromDataRow<SolutionSequence>(GetDataRowListFromDB(entityName, conditions));
            return solutionSequences;
        }
        


        /// <summary>
        /// This moehtod determines the next possible solutions but may not be avaialbe now for the device
        /// It gets all solutions distinct
        /// </summary> 
        public static List<Solution> GetAllSolutionsForDevice(string deviceID)
        {
            List<Solution> solutions = new List<Solution>();

            // GetDeviceSolutionsFromDB returns at most one entry, for this exact device ID, and
            // each entry it creates has a non-null solutions list, so AddRange is safe. The
            // flattened list is de-duplicated with Solution's own equality and sorted by ascending
            // SolutionID, not by the rank order that DetermineNextSolution uses.
            List<DeviceSolution> deviceSolutions = GetDeviceSolutionsFromDB(deviceID);

            /*
             * Combine the solutions of the device if there are solutions of the device dependents      
             */

            if(deviceSolutions != null && deviceSolutions.Count > 0)
            {
                foreach(DeviceSolution item in deviceSolutions)
                {
                    solutions.AddRange(item.solutions);
                }

                solutions = solutions.Distinct().ToList();
                solutions = solutions.OrderBy(y => y.SolutionID).ToList();
            }
            return solutions;
        }

        /// <summary>
        ///  This method gets the solutions of the device and its depedents order by new solution created date desc, device property required date desc, order rank by desc
        /// </summary> 
        public static List<DeviceSolution> GetDeviceSolutionsFromDB(string deviceID)
        {
            List<DeviceSolution> deviceSolutions = new List<DeviceSolution>();
            DeviceSolution devSolution = null;
            Solution solution = null;

            // Computed before the blank check. Once that check passes, devMatch is always true, so
            // the loop below keeps only rows whose DeviceID equals the input exactly and the
            // result holds at most one DeviceSolution.
            bool devMatch = deviceID != null && deviceID.Length > 0;

            Dictionary<string, object> conditions = new Dictionary<string, object>();
            List<DataRow> dataRows = new List<DataRow>();
            string entityName = "DeviceSolutionView";

            string tempID = "";
            int solutionID = 0;
            int solutionTypeID = 0;
            int deviceTypeID = 0;

            if(deviceID == null || deviceID.Trim().Length == 0)
            {
                ResultItem = logger.Error(900000, "The device ID can't be empty", 0);
                return deviceSolutions;
            }

            // Every lookup of the view carries the SolutionID ">=0" condition; DeviceID is added
            // for the requested device.
            conditions.Add("SolutionID", ">=0");
            if(deviceID != null && deviceID.Length > 0)
            {
                conditions.Add("DeviceID", deviceID);
            }

            dataRows = GetDataRowListFromDB(entityName, conditions);

            // When the device has no rows of its own, the method falls back to view rows whose
            // DeviceTypeID is 0 and stamps each one with the requested device ID, because the
            // device filter below would otherwise skip them. Example: for "PCI\\A" with no rows,
            // two rows of type 0 are rewritten to DeviceID "PCI\\A" and both become its solutions.
            if(dataRows == null || dataRows.Count == 0)
            {
                conditions.Clear();
                conditions.Add("SolutionID", ">=0");
                conditions.Add("DeviceTypeID", 0);
                dataRows = GetDataRowListFromDB(entityName, conditions);

                if(dataRows != null && dataRows.Count > 0)
                {
                    // loop for each row
                    foreach(DataRow rowItem in dataRows)
                    {
                        rowItem["DeviceID"] = deviceID;
                    }
                }
            }

            entityName = "Solution";
            if(dataRows != null && dataRows.Count > 0)
            {
                foreach(DataRow rowItem in dataRows)
                {
                    tempID = rowItem["DeviceID"].ToString();
                    // Empty or DBNull cells convert to 0, because DBNull.Value.ToString() is an
                    // empty string. A non-empty cell that is not numeric makes Convert.ToInt32
                    // throw out of the method.
                    solutionID = (rowItem["SolutionID"] == null || rowItem["SolutionID"].ToString().Length == 0) ? 0 : Convert.ToInt32(rowItem["SolutionID"]);
                    solutionTypeID = (rowItem["SolutionTypeID"] == null || rowItem["SolutionTypeID"].ToString().Length == 0) ? 0 : Convert.ToInt32(rowItem["SolutionTypeID"]);
                    deviceTypeID = (rowItem["DeviceTypeID"] == null || rowItem["DeviceTypeID"].ToString().Length == 0) ? 0 : Convert.ToInt32(rowItem["DeviceTypeID"]);
                    if (devMatch && tempID != deviceID) { continue; }
                    // Groups rows by DeviceID. An existing DeviceSolution is reused, otherwise one
                    // is created and appended, and its solutions list is made non-null before use.
                    devSolution = deviceSolutions.FirstOrDefault(y => y.deviceID == tempID);

                    if(devSolution == null)
                    {
                        devSolution = new DeviceSolution();
                        devSolution.deviceID = tempID;
                        deviceSolutions.Add(devSolution);
                    }

                    if(devSolution.solutions == null)
                    {
                        devSolution.solutions = new List<Solution>();
                    }

                    // Only the first row for a given SolutionID creates a Solution. Later rows
                    // with the same ID for that device are ignored, so Name, Description and Rank
                    // always come from the first row the view returns.
                    if(devSolution.solutions.FirstOrDefault(y => y.SolutionID == solutionID) == null)
                    {
                        solution = new Solution();
                        solution.DeviceTypeID = deviceTypeID;
                        solution.SolutionTypeID = solutionTypeID;
                        solution.SolutionID = solutionID;
                        solution.Name = rowItem["Name"].ToString();
                        solution.Description = (rowItem["Description"] == null || rowItem["Description"].ToString().Length == 0) ? "" : rowItem["Description"].ToString();
                        solution.Rank = (rowItem["Rank"] == null || rowItem["Rank"].ToString().Length == 0) ? 0 : Convert.ToInt32(rowItem["Rank"]);
                        devSolution.solutions.Add(solution);
                    }
                }
            }
            
            return deviceSolutions;
        }


        /// <summary>
        /// This method gets list of solution types from database
        /// </summary>
        public static List<SolutionType> GetSolutionTypes()
        {
            // Reads every solution type, using the same SolutionTypeID ">=0" condition pattern as
            // the other read-all helpers.
            List<SolutionType> solutionTypes = new List<SolutionType>();
            Dictionary<string, object> conditions = new Dictionary<string, object>();
            string entityName = "SolutionType";

            conditions.Add("SolutionTypeID", ">=0");
            solutionTypes = DBUtility.GetInstanceDataFromDataRow<SolutionType>(GetDataRowListFromDB(entityName, conditions));

            return solutionTypes;
        }

        /// <summary>
        /// This method gets all parameters of a device properity action
        /// 
        /// </summary>
        /// <param name="actionID">Device property action ID</param>
        public static List<ActionParameter> GetActionParameters(int actionID)
        {
            List<ActionParameter> paraItems = new List<ActionParameter>();
            Dictionary<string, object> conditions = new Dictionary<string, object>();
            string entityName = "ActionParameter";

            // The ID is not range-checked: 0 or a negative actionID is passed into the query as
            // given.
            conditions.Add("ActionID", actionID);
            paraItems = DBUtility.GetInstanceDataFromDataRow<ActionParameter>(GetDataRowListFromDB(entityName, conditions));
            return paraItems;
        }

        /// <summary>
        /// 1. Determines the next solution of the device
        /// 2. Determines the next solution of its dependend devices
        /// </summary>
        /// <param name="deviceID">The device ID which determine the solution for</param>
        /// <returns>Retturns the solution inforamtion</returns> 
        public static Solution DetermineNextSolution(string deviceID)
        {
            // Returns null, not an empty Solution, when the ID is blank or no candidate survives.
            // DetermineNextAction relies on that null test.
            Solution solution = null;
            List<Solution> solutions = new List<Solution>();

            if(deviceID == null || deviceID.Trim().Length == 0)
            {
                ResultItem = logger.Error(900000, "Can't determine next solution due to empty device ID", 0);
                return solution;
            }

            // The ID is first mapped to one the database knows; if the full ID is unknown, a
            // trailing path segment is dropped. The solution lookup below then uses that possibly
            // shortened ID.
            deviceID = GetValidDeviceID(deviceID);

            List<DeviceSolution> deviceSolutions = GetNextDeviceSolutions(deviceID);

            /*
             * Combine the solutions of the device if there are solutions of the device dependents      
             */
            if(deviceSolutions != null && deviceSolutions.Count > 0)
            {
                foreach(DeviceSolution item in deviceSolutions)
                {
                    if(item.solutions != null && item.solutions.Count > 0)
                    {
                        solutions.AddRange(item.solutions);
                    }
                }
            }

            if(solutions.Count > 0)
            {
                // Picks the highest Rank across all device entries. OrderByDescending is stable,
                // so on a tie the earliest solution in list order wins. Example: ranks [2, 5, 5]
                // select the first solution with rank 5.
                solution = solutions.OrderByDescending(x => x.Rank).ToList<Solution>().First();
            }

            return solution;
        }

        /// <summary>
        /// This method determines the next action of a device based on its determined solution
        /// </summary>
        public static List<SolutionAction> DetermineNextAction(string deviceID)
        {
            // Stays null when no solution is found or its SolutionID is not positive, so callers
            // must handle null rather than an empty list. Otherwise it holds the actions
            // GetSolutionActions builds for that solution.
            List<SolutionAction> solutionActions = null;
            Solution nextSolution = DetermineNextSolution(deviceID);

            if(nextSolution != null && nextSolution.SolutionID > 0)
            {
                solutionActions = GetSolutionActions(nextSolution.SolutionID);
            }
            return solutionActions;
        }


        /// <summary>
        /// This method gets all actions for a device, but these actions may not avaialbe right now
        /// </summary>
        /// <returns>return all actions of the device</returns>
        /// <param name="deviceID"></param>
        /// <param name="solutionTypeID">The sovle type ID</param>
        public static List<SolutionAction> GetDeviceSolutionActions(string deviceID, int solutionTypeID)
        {
            // Unlike DetermineNextAction, ignores transaction history and rank. Every solution
            // linked to the device contributes its actions, with one query per solution, and a
            // positive solutionTypeID then keeps only actions of that type. Errors give an empty
            // list, not null.
            List<SolutionAction> deviceActions = new List<SolutionAction>();

            if(deviceID == null || deviceID.Trim().Length == 0)
            {
                ResultItem = logger.Error(900000, "The device ID can't be empty", 0);
                return deviceActions;
            }

            List<DeviceSolution> deviceSolutions = GetDeviceSolutionsFromDB(deviceID);
            List<Solution> solutions = new List<Solution>();

            if(deviceSolutions == null || deviceSolutions.Count == 0)
            {
                ResultItem = logger.Error(900000, "Can't get solution actions for the device ID " + deviceID, 0);
                return deviceActions;
            }

            foreach(DeviceSolution item in deviceSolutions)
            {
                if(item.solutions != null && item.solutions.Count > 0)
                {
                    solutions.AddRange(item.solutions);
                }
            }

            if(solutions != null && solutions.Count > 0)
            {
                solutions = solutions.Distinct().ToList<Solution>();

                foreach(Solution item in solutions)
                {
                    deviceActions.AddRange(GetSolutionActions(item.SolutionID));
                }
            }

            if(solutionTypeID > 0)
            {
                deviceActions = deviceActions.FindAll(y => y.SolutionTypeID == solutionTypeID);
            }

            return deviceActions;
        }

        /// <summary>
        /// This moehtod determines the next possible solutions for the device and its dependent devices orderd by rank and isolation devices
        /// </summary>
        public static List<DeviceSolution> GetNextDeviceSolutions(string deviceID)
        {
            List<DeviceSolution> deviceSolutions = null;
            DBDevice dbDevice = null;
            List<DeviceSolution> nextDeviceSolutions = new List<DeviceSolution>();
            List<SolutionTransaction> solutionTransactions = null;
            List<Solution> fullSolutions = new List<Solution>();
            List<int> IDList = new List<int>();
            int devTypeID = 0;

            if(deviceID == null || deviceID.Trim().Length == 0)
            {
                ResultItem = logger.Error(900000, "Can't get next device solutions due to empty device ID", 0);
                return nextDeviceSolutions;
            }

            // The first source is GetDeviceSolutionsFromDB: the device's own rows, or rows with
            // DeviceTypeID 0 stamped with this ID. Only if that is empty does the method load the
            // device, take its DeviceTypeID and read DeviceTypeSolutionView for that type. A
            // missing device, a non-positive type or no type solutions each log an error and
            // return an empty list.
            deviceSolutions = GetDeviceSolutionsFromDB(deviceID);

            if(deviceSolutions == null || deviceSolutions.Count == 0)
            {
                dbDevice = GetDevicesFromDB(deviceID);
                if(dbDevice == null || dbDevice.DeviceID == null || dbDevice.DeviceID.Trim().Length == 0)
                {
                    ResultItem = logger.Error(900000, "Can't find the device in database with the devive ID " + deviceID, 0);
                    return nextDeviceSolutions;
                }

                devTypeID = dbDevice.DeviceTypeID;

                if(devTypeID <= 0)
                {
                    ResultItem = logger.Error(900000, "Can't find solutions for the devive ID " + deviceID + " with an empty device Type", 0);
                    return nextDeviceSolutions;
                }

                deviceSolutions = GetSolutionsForDeviceType(devTypeID);

                if(deviceSolutions == null || deviceSolutions.Count == 0)
                {
                    ResultItem = logger.Error(900000, "Can't find solutions for the devive ID " + deviceID + " and its device Type ID: " + devTypeID.ToString(), 0);
                    return nextDeviceSolutions;
                }
            }

            // get solution transactions from database
            solutionTransactions = GetSolutionTransactions(0);

            // Both lists are ordered by device ID before filtering. The transactions came from
            // GetSolutionTransactions(0), which loads every transaction for every device.
            deviceSolutions = deviceSolutions.OrderBy(x => x.deviceID).ToList<DeviceSolution>();
            solutionTransactions = (solutionTransactions == null) ? null : solutionTransactions.OrderBy(x => x.DeviceID).ToList<SolutionTransaction>();

            // FindAll returns a list even when nothing matches, so deviceSolutions is always
            // narrowed to entries whose deviceID equals the input string. Transactions are
            // narrowed to this device only when it has at least one; otherwise the failures of all
            // devices are applied below.
            if(deviceSolutions.FindAll(x => x.deviceID == deviceID) != null)
            {
                deviceSolutions = deviceSolutions.FindAll(x => x.deviceID == deviceID).ToList<DeviceSolution>();
            }

            if(solutionTransactions != null && solutionTransactions.FirstOrDefault(x => x.DeviceID == deviceID) != null)
            {
                solutionTransactions = solutionTransactions.FindAll(x => x.DeviceID == deviceID).ToList<SolutionTransaction>();
            }

            foreach(DeviceSolution devSolution in deviceSolutions)
            {
                if(devSolution.solutions != null && devSolution.solutions.Count > 0)
                {
                    fullSolutions.AddRange(devSolution.solutions);
                }
            }


            if(fullSolutions != null && fullSolutions.Count > 0)
            {
                fullSolutions = fullSolutions.Distinct().ToList<Solution>();
            }

            if(solutionTransactions != null && solutionTransactions.Count > 0)
            {
                // exclude the solution IDs that have failed
                if(solutionTransactions.FirstOrDefault(x => x.Status == -1) != null)
                {
                    // Status -1 marks a failed run; SaveSolutionExecutionsToDB writes -1 for
                    // failures and 1 for successes. Each positive SolutionID with any failure is
                    // collected once and removed from the candidates. Example: transactions {sol
                    // 4: -1, sol 4: 1, sol 7: 1} give IDList [4], so solution 4 is dropped despite
                    // its later success and 7 stays.
                    foreach(SolutionTransaction item in solutionTransactions.FindAll(x => x.Status == -1).FindAll(y => y.SolutionID > 0).Distinct().ToList<SolutionTransaction>())
                    {
                        if(!IDList.Contains(item.SolutionID))
                        {
                            IDList.Add(item.SolutionID);
                        }
                    }

                    if(IDList.Count > 0)
                    {
                        fullSolutions = fullSolutions.Where(x => !IDList.Contains(x.SolutionID)).ToList<Solution>();
                    }
                }
            }

            // Candidates are ranked highest first. Each DeviceSolution's list is then rebuilt from
            // that ranked list by membership, so it comes back in rank order without failed
            // solutions. The DeviceSolution objects are changed in place, and an entry whose
            // solutions all failed is still returned, with an empty list.
            fullSolutions = (fullSolutions == null) ? null : fullSolutions.OrderByDescending(x => x.Rank).ToList<Solution>();
            foreach(DeviceSolution devSolution in deviceSolutions)
            {
                if(devSolution != null && devSolution.solutions != null)
                {
                    devSolution.solutions = fullSolutions.FindAll(x => devSolution.solutions.Contains(x));
                    nextDeviceSolutions.Add(devSolution);
                }
            }

            return nextDeviceSolutions;
        }

        /// <summary>
        /// This method gets action items for a solution from database
        /// </summary>

        public static List<SolutionAction> GetSolutionActions(int solutionID)
        {
            List<SolutionAction> solActions = new List<SolutionAction>();

            Dictionary<string, object> conditions = new Dictionary<string, object>();
            List<SolutionActionView> solutionActionViews = null;
            List<SolutionActionView> solutionActionActs = null;
            SolutionAction solAction = null;
            ActionList actionDetail = null;
            ActionList[] actionItems = null;
            string entityName = "SolutionActionView";

            if(solutionID <= 0)
            {
                ResultItem = logger.Error(900000, "empty solution ID", 0);
                return solActions;
            }

            conditions.Add("SolutionID", solutionID);
            solutionActionViews = DBUtility.GetInstanceDataFromDataRow<SolutionActionView>(GetDataRowListFromDB(entityName, conditions));

            if(solutionActionViews == null || solutionActionViews.Count == 0)
            {
                return solActions;
            }

            // Rows carry both the solution's own columns and one action's columns. The first valid
            // row for a SolutionID supplies the header fields, and later rows with the same ID are
            // skipped here because the FindAll below already collects their actions.
            foreach(SolutionActionView item in solutionActionViews)
            {
                if(item == null || item.SolutionID <= 0 || solActions.FirstOrDefault(y => y.SolutionID == item.SolutionID) != null)
                {
                    continue;
                }

                solAction = new SolutionAction();
                solAction.SolutionID = item.SolutionID;
                solAction.SolutionName = item.SolutionName;
                solAction.SolutionTypeID = item.SolutionTypeID;
                solAction.DeviceTypeID = item.DeviceTypeID;
                solAction.DeviceTypeName = item.DeviceTypeName;
                solAction.Rank = item.Rank;
                solAction.Description = item.Description;


                solutionActionActs = solutionActionViews.FindAll(x => x.SolutionID == item.SolutionID && x.ActionID > 0);
                // Reset for every solution so that a solution with no rows of ActionID > 0 gets a
                // null actions array rather than the previous solution's array.
                actionItems = null;
                if(solutionActionActs != null && solutionActionActs.Count > 0)
                {
                    // Actions run in SequenceID order, then ProcessActionSequenceID within a
                    // sequence. Example: rows (2,1), (1,2), (1,1) become (1,1), (1,2), (2,1) in
                    // the actions array.
                    solutionActionActs = solutionActionActs.OrderBy(y => y.SequenceID).ThenBy(y => y.ProcessActionSequenceID).ToList<SolutionActionView>();

                    actionItems = new ActionList[solutionActionActs.Count];
                    for(int i = 0; i < solutionActionActs.Count; i++)
                    {
                        actionDetail = new ActionList();
                        actionDetail.ActionID = solutionActionActs[i].ActionID;
                        actionDetail.ActionName = solutionActionActs[i].ActionName;
                        actionDetail.ProcessID = solutionActionActs[i].ProcessID;
                        actionDetail.ProcessName = solutionActionActs[i].ProcessName;
                        actionDetail.ActionTypeID = solutionActionActs[i].ActionTypeID;
                        actionDetail.CommandName = solutionActionActs[i].ActionCommand;
                        actionDetail.CommandParameters = solutionActionActs[i].CommandParameters;
                        actionDetail.InProcess = solutionActionActs[i].InProcess;
                        actionDetail.ProcessActionSequenceID = solutionActionActs[i].ProcessActionSequenceID;
                        actionDetail.SequenceID = solutionActionActs[i].SequenceID;
                        actionDetail.SolutionSequenceID = solutionActionActs[i].SolutionSequenceID;
                        actionDetail.MessageCode = solutionActionActs[i].MessageCode;
                        actionDetail.OperationType = solutionActionActs[i].OperationType;

                        actionItems[i] = actionDetail;
                    }
                }

                solAction.actions = actionItems;

                solActions.Add(solAction);
            }

            return solActions;
        }

        /// <summary>
        /// This method gets all solutions for the device types from the database
        /// </summary>
        /// <param name="deviceTypeID">Device type ID</param>
        /// <returns>The list of device solutions</returns>
        public static List<DeviceSolution> GetSolutionsForDeviceType(int deviceTypeID)
        {
            List<DeviceSolution> solutions = new List<DeviceSolution>();

            Dictionary<string, object> conditions = new Dictionary<string, object>();
            string entityName = "DeviceTypeSolutionView";

            // No positivity check on deviceTypeID. GetNextDeviceSolutions calls this method only
            // after rejecting a non-positive type.
            conditions.Add("DeviceTypeID", deviceTypeID);

            solutions = DBUtility.GetInstanceDataFromDataRow<DeviceSolution>(GetDataRowListFromDB(entityName, conditions));

            return solutions;
        }


        /// <summary>
        /// This method gets solution anutosol logs information for the device and its related devices from the database
        /// </summary>
        /// <param name="deviceID">Device ID</param>
        /// <param name="deviceTypeID">Device Type ID</param>
        public static List<DeviceSolutionLog> GetSolutionLogs(string deviceID, int deviceTypeID)
        {
            List<DeviceSolutionLog> deviceSolutionLogs = new List<DeviceSolutionLog>();

            Dictionary<string, object> conditions = new Dictionary<string, object>();
            string entityName = "SolutionLogView";

            // Both filters are optional. A blank device ID and a non-positive type leave only the
            // SolutionSquenceID ">=0" condition; otherwise DeviceID and DeviceTypeID are added.
            conditions.Add("SolutionSquenceID", ">=0");

            if(deviceID != null && deviceID.Length > 0)
            {
                conditions.Add("DeviceID", deviceID);
            }

            if(deviceTypeID > 0)
            {
                conditions.Add("DeviceTypeID", deviceTypeID);
            }

            deviceSolutionLogs = DBUtility.GetInstanceDataFromDataRow<DeviceSolutionLog>(GetDataRowListFromDB(entityName, conditions));

            return deviceSolutionLogs;
        }


        /// <summary>
        ///  This method gets all troubleshooting logs from database
        /// </summary>
        public static List<TroubleshootingLog> GetAllTroubleShootingLogs()
        {
            List<TroubleshootingLog> troubleshootingLogs = new List<TroubleshootingLog>();

            Dictionary<string, object> conditions = new Dictionary<string, object>();
            string entityName = "TroubleshootingLog";

            // Reads the whole log table; SaveTroubleShootingLogToDB uses the result to derive the
            // next TroubleshootingID.
            conditions.Add("TroubleshootingID", ">=0");
            troubleshootingLogs = DBUtility.GetInstanceDataFromDataRow<TroubleshootingLog>(GetDataRowListFromDB(entityName, conditions));

            return troubleshootingLogs;
        }

        /// <summary>
        /// This method gets the solution transactions by solution ID from database
        /// </summary>
        /// <param name="solutionID">Solution ID</param>
        public static List<SolutionTransaction> GetSolutionTransactions(int solutionID)
        {
            List<SolutionTransaction> solutionTransactions = new List<SolutionTransaction>();

            Dictionary<string, object> conditions = new Dictionary<string, object>();
            string entityName = "SolutionTransaction";

            // A non-positive solutionID means all transactions. GetNextDeviceSolutions and
            // SaveSolutionTransactionToDB both call this method with 0.
            if(solutionID <= 0)
            {
                conditions.Add("TransactionID", ">=0");
            }
            else
            {
                conditions.Add("SolutionID", solutionID);
            }



            solutionTransactions = DBUtility.GetInstanceDataFromDataRow<SolutionTransaction>(GetDataRowListFromDB(entityName, conditions));

            return solutionTransactions;
        }

        /// <summary>
        /// This method gets all deviceIDs from Device table in database
        /// </summary>
        /// <returns>A list of deviceIDs</returns>
        public static List<string> GetAllDeviceIDs()
        {
            List<string> deviceIDs = new List<string>();

            Dictionary<string, object> conditions = new Dictionary<string, object>();
            List<DataRow> dataRows = new List<DataRow>();
            // Uses a raw SELECT DISTINCT rather than an entity. Only the first column of each row
            // is read and trimmed, and blank IDs are skipped, so the list can still repeat an ID
            // if two stored values differ only by surrounding spaces.
            string sqlStatement = "Select distinct deviceID From Devices";

            conditions.Add("DeviceTypeID", ">=0");

            dataRows = DBUtility.GetDataRowsFromDB(sqlStatement, conditions, false);

            if(dataRows != null && dataRows.Count > 0)
            {
                foreach(DataRow row in dataRows)
                {
                    if(row != null && row[0] != null && row[0].ToString().Trim().Length > 0)
                    {
                        deviceIDs.Add(row[0].ToString().Trim());
                    }
                }
            }
            return deviceIDs;
        }

        /// <summary>
        /// This method gets the device information by deviceID
        /// It returns null if there is not the device in database 
        /// </summary>
        /// <param name="deviceID">Device ID</param>
        /// <returns>A device model from database with deviceID</returns>
        public static DBDevice GetDevicesFromDB(string deviceID)
        {
            DBDevice dbDevice = null;
            List<DBDevice> devices = null;
            Dictionary<string, object> conditions = new Dictionary<string, object>();
            string entityName = "DeviceBasicView";

            // Returns null for a blank ID or when no row matches. The query result is checked
            // again in memory with exact, case-sensitive equality against the untrimmed input.
            if(deviceID == null || deviceID.Trim().Length == 0)
            {
                ResultItem = logger.Error(900000, "Invalid or empty device ID", 0);
                return dbDevice;
            }

            conditions.Add("DeviceID", deviceID);

            devices = DBUtility.GetInstanceDataFromDataRow<DBDevice>(GetDataRowListFromDB(entityName, conditions));

            if(devices != null && devices.Count > 0)
            {
                dbDevice = devices.FirstOrDefault(y => y.DeviceID == deviceID);
            }

            return dbDevice;
        }


        /// <summary>
        /// This method gets the data row list for selecting data 
        /// </summary>
        /// <param name="entityName">the entity name that will be used for SQLSelect</param>
        /// <param name="conditions">The parameters to select the rows</param>
        /// <returns></returns>
        public static List<DataRow> GetDataRowListFromDB(string entityName, Dictionary<string, object> conditions)
        {
            // Shared read path for the entity-based queries. The name is resolved to an Entity by
            // DBUtility and the query goes through the static DM. An unknown entity logs an error
            // and returns null rather than an empty list, and callers pass that result straight to
            // GetInstanceDataFromDataRow.
            List<DataRow> dataRows = null;

            Entity entity = null;


            entity = DBUtility.GetEntityFromName(entityName);

            if(entity == null)
            {
                ResultItem = logger.Error(900000, "Can't find the entity " + entityName, 0);
                return dataRows;
            }

            dataRows = DM.GetInformationData(entity, conditions);

            return dataRows;
        }


        /// <summary>
        /// Save soultion transaction to database and return the TransactionID if successful and return 0 if failed
        /// </summary>
        /// <returns>TransactionID if successful and return 0 if failed</returns>
        public static int SaveSolutionTransactionToDB(SolutionTransaction item)
        {
            Int32 intTransactionID = 0;
            string entityName = "SolutionTransaction";
            int maxTransactionID = 0;
            Entity entity = null;
            DataRow row = null;
            DataTable dataTable = null;
            List<DataRow> dataRows = new List<DataRow>();
            List<DataRow> updateRows = new List<DataRow>();
            List<string> keyNames = new List<string>();

            List<DataColumn> columnItems = new List<DataColumn>();
            // New IDs are derived from the transactions already stored: the highest TransactionID
            // + 1, or 1 when the table is empty. Example: stored IDs 3, 41 and 7 give 42. Each
            // save reads every stored transaction to get that maximum.
            List<SolutionTransaction> solutionTransactions = GetSolutionTransactions(0);

            if(solutionTransactions != null && solutionTransactions.Count > 0)
            {
                maxTransactionID = solutionTransactions.OrderByDescending(x => x.TransactionID).First().TransactionID;
            }

            // The SolutionTransaction entity has to be registered, because EntityID is read
            // directly from the lookup result.
            entity = DBUtility.GetEntityFromName(entityName);

            columnItems = DBUtility.GetEntityColumns(entity.EntityID);

            // A DataTable built from the entity's columns gives NewRow the schema the named
            // assignments below need. The row itself is never added to the table; it is only
            // handed to DataManager inside a list.
            dataTable = new DataTable();
            dataTable.TableName = entity.TableName;

            foreach(DataColumn col in columnItems)
            {
                dataTable.Columns.Add(col);
            }


            row = dataTable.NewRow();
            row["SolutionID"] = item.SolutionID;
            row["DeviceID"] = item.DeviceID;
            row["DeviceInstanceID"] = item.DeviceInstanceID;
            row["Status"] = item.Status;
            row["OperatedCommands"] = item.OperatedCommands;
            row["PersonExecute"] = item.PersonExecute;
            row["ResultLogs"] = item.ResultLogs;
            // Times are stored as text in yyyy-MM-dd HH:mm:ss form, so fractions of a second are
            // dropped.
            row["TimeStart"] = item.TimeStart.ToString("yyyy-MM-dd HH:mm:ss");
            row["TimeEnd"] = item.TimeEnd.ToString("yyyy-MM-dd HH:mm:ss");


            // A non-positive TransactionID inserts a new row under the derived ID; a positive one
            // updates the row with that TransactionID. Either way, the method returns 0 when
            // DataManager reports failure, so callers treat any positive result as saved.
            if(item.TransactionID <= 0)
            {
                intTransactionID = ++maxTransactionID;
                row["TransactionID"] = intTransactionID;
                dataRows.Add(row);
                if(DM.AddInformationDataToDB(entity, dataRows) == false)
                {
                    intTransactionID = 0;
                }
            }
            else
            {
                intTransactionID = item.TransactionID;
                row["TransactionID"] = intTransactionID;
                updateRows.Add(row);
                keyNames.Add("TransactionID");
                if(DM.UpdateInformationDataToDB(entity, updateRows, keyNames) == false)
                {
                    intTransactionID = 0;
                }
            }

            return intTransactionID;
        }

        /// <summary>
        /// Save troubleshooting log for solution failed to database
        /// </summary>
        /// <returns>True or False</returns>
        public static bool SaveTroubleShootingLogToDB(TroubleshootingLog item)
        {
            string entityName = "TroubleshootingLog";

            Entity entity = null;
            DataRow row = null;
            DataTable dataTable = null;
            List<DataRow> dataRows = new List<DataRow>();
            List<DataRow> updateRows = new List<DataRow>();
            List<string> keyNames = new List<string>();

            List<DataColumn> columnItems = new List<DataColumn>();
            // Always inserts. TroubleshootingID is the highest stored ID + 1, or 1 for an empty
            // table, whatever the item carries. Like the transaction save, it requires the
            // TroubleshootingLog entity to be registered, because EntityID is read directly.
            List<TroubleshootingLog> troubleShootingLogs = GetAllTroubleShootingLogs();
            int maxTroubleShootingID = 0;
            if(troubleShootingLogs != null && troubleShootingLogs.Count > 0)
            {
                maxTroubleShootingID = troubleShootingLogs.OrderByDescending(x => x.TroubleshootingID).First().TroubleshootingID;
            }

            entity = DBUtility.GetEntityFromName(entityName);

            columnItems = DBUtility.GetEntityColumns(entity.EntityID);

            dataTable = new DataTable();
            dataTable.TableName = entity.TableName;

            foreach(DataColumn col in columnItems)
            {
                dataTable.Columns.Add(col);
            }

            row = dataTable.NewRow();
            row["TroubleshootingID"] = ++maxTroubleShootingID;
            row["TransactionID"] = item.TransactionID;
            row["Status"] = item.Status;
            row["DeviceConfigID"] = item.DeviceConfigID;
            row["SolutionSequenceID"] = item.SolutionSequenceID;
            row["ActionID"] = item.ActionID;
            row["TimeStart"] = item.TimeStart.ToString("yyyy-MM-dd HH:mm:ss");
            row["TimeEnd"] = item.TimeEnd.ToString("yyyy-MM-dd HH:mm:ss");
            row["ActionPerson"] = item.ActionPerson;
            row["Logs"] = item.Logs;
            dataRows.Add(row);

            return DM.AddInformationDataToDB(entity, dataRows);
        }

        /// <summary>
        /// This method gets valid device ID if the device ID has not been saved into the database
        /// </summary>
        /// <param name="deviceID">Original device ID</param>
        public static string GetValidDeviceID(string deviceID)
        {
            // An ID the database knows is returned unchanged. deviceID must not be null, because
            // IndexOf is called on it when no device is found; DetermineNextSolution checks this
            // before calling.
            DBDevice dbDevice = GetDevicesFromDB(deviceID);

            if(dbDevice != null)
            {
                return deviceID;
            }

            if(deviceID.IndexOf("\\") > 0) // remove the last segement
            {
                // Applies only when there are more than two segments, and it removes every
                // occurrence of a backslash followed by the last segment. Example:
                // "USB\\VID_1\\INST" becomes "USB\\VID_1", while "USB\\VID_1" and "ROOT" come back
                // unchanged. The shortened ID is not checked against the database again.
                string[] nameItems = deviceID.Split('\\');
                if(nameItems.Length > 2)
                {
                    deviceID = deviceID.Replace("\\" + nameItems[nameItems.Length - 1], "");
                }

                if(dbDevice != null)
                {
                    deviceID = dbDevice.DeviceID;
                }
            }



            return deviceID;
        }

        /// <summary>
        /// Each successful execution becomes a transaction with Status 1. Each failed one becomes a
        /// transaction with Status -1 plus a troubleshooting log tied to the new TransactionID, and
        /// those -1 rows are what GetNextDeviceSolutions uses to drop a solution. Each loop stops
        /// at its first failed save, but the failed list is still processed after the success loop
        /// stops. The returned flag is the result of the last save attempted, and it is false when
        /// both lists are empty.
        /// </summary>
        public static bool SaveSolutionExecutionsToDB(ExecutionResult item)
        {
            int transID = 0;
            bool isSuccessful = false;
            if(item.SuccessExecutions != null && item.SuccessExecutions.Count > 0)
            {
                foreach(ExecutionDetail m in item.SuccessExecutions)
                {
                    // TransactionID 0 makes SaveSolutionTransactionToDB insert a new row.
                    // PersonExecute is the user name the process runs under.
                    SolutionTransaction solTransaction = new SolutionTransaction()
                    {
                        TransactionID = 0,
                        SolutionID = m.SolutionID,
                        DeviceID = m.DeviceID,
                        DeviceInstanceID = m.DeviceInstanceID,
                        Status = 1,
                        OperatedCommands = m.Commands,
                        PersonExecute = System.Environment.UserName,
                        ResultLogs = m.ErrorMessage,
                        TimeStart = m.SolutionStartTime,
                        TimeEnd = m.SolutionEndTime
                    };

                    transID = SaveSolutionTransactionToDB(solTransaction);

                    if(transID > 0)
                    {
                        isSuccessful = true;
                    }
                    else
                    {
                        isSuccessful = false;
                        break;
                    }
                }
            }

            if(item.FailedExecutions != null && item.FailedExecutions.Count > 0)
            {
                foreach(ExecutionDetail m in item.FailedExecutions)
                {
                    SolutionTransaction solTransaction = new SolutionTransaction()
                    {
                        TransactionID = 0,
                        SolutionID = m.SolutionID,
                        DeviceID = m.DeviceID,
                        DeviceInstanceID = m.DeviceInstanceID,
                        Status = -1,
                        OperatedCommands = m.Commands,
                        PersonExecute = System.Environment.UserName,
                        ResultLogs = m.ErrorMessage,
                        TimeStart = m.SolutionStartTime,
                        TimeEnd = m.SolutionEndTime
                    };

                    transID = SaveSolutionTransactionToDB(solTransaction);

                    if(transID > 0)
                    {
                        isSuccessful = true;

                        // The solution's start and end times go on the transaction, while the
                        // action's times and its DeviceConfigID, SolutionSequenceID and ActionID
                        // go on the log. Both records carry the execution's ErrorMessage.
                        TroubleshootingLog log = new TroubleshootingLog()
                        {
                            TransactionID = transID,
                            SolutionSequenceID = m.SolutionSequenceID,
                            DeviceConfigID = m.DeviceConfigID,
                            ActionID = m.ActionID,
                            Status = -1,
                            ActionPerson = System.Environment.UserName,
                            Logs = m.ErrorMessage,
                            TimeStart = m.ActionStartTime,
                            TimeEnd = m.ActionEndTime
                        };

                        // The log save result overwrites the flag, so a saved transaction whose
                        // log fails still counts as a failure and ends the loop.
                        isSuccessful = SaveTroubleShootingLogToDB(log);
                        if(isSuccessful == false)
                        {
                            break;
                        }
                    }
                    else
                    {
                        isSuccessful = false;
                        break;
                    }
                }
            }

            return isSuccessful;
        }

        /// <summary>
        /// This method gets all device types from database
        /// </summary>
        public static List<DeviceType> GetDeviceTypes()
        {
            // Raw SELECT on DeviceTypes, with the DeviceTypeID ">=0" condition passed separately
            // to DBUtility.GetDataRowsFromDB. The rows are then mapped onto DeviceType by
            // DBUtility.
            List<DeviceType> deviceTypes = new List<DeviceType>();


            Dictionary<string, object> conditions = new Dictionary<string, object>();
            string sqlStatement = "Select * From DeviceTypes";

            conditions.Add("DeviceTypeID", ">=0");

            List<DataRow> dataRows = DBUtility.GetDataRowsFromDB(sqlStatement, conditions, false);

            deviceTypes = DBUtility.GetInstanceDataFromDataRow<DeviceType>(dataRows);

            return deviceTypes;
        }

        /// <summary>
        /// This method gets all attribute types from database
        /// </summary>
        public static List<AttributeType> GetAttributeTypes()
        {
            List<AttributeType> attrTypes = new List<AttributeType>();


            Dictionary<string, object> conditions = new Dictionary<string, object>();
            string sqlStatement = "Select * From AttributeTypes";

            conditions.Add("AttributeTypeID", ">=0");

            List<DataRow> dataRows = DBUtility.GetDataRowsFromDB(sqlStatement, conditions, false);

            attrTypes = DBUtility.GetInstanceDataFromDataRow<AttributeType>(dataRows);

            return attrTypes;
        }

        /// <summary>
        /// This method gets all attribute names from database
        /// </summary>
        public static List<AttributeName> GetAttributeNames()
        {
            List<AttributeName> attrNames = new List<AttributeName>();

            Dictionary<string, object> conditions = new Dictionary<string, object>();
            // The column is aliased to Name so the rows fill AttributeName.Name. IsValidJSONData
            // checks this list for emptiness, and SaveDeviceAttributeDataToDB compares Name
            // against JSON names ignoring case.
            string sqlStatement = "Select AttributeNameID, AttributeName AS Name, AttributeTypeID From AttributeNames";

            conditions.Add("AttributeNameID", ">=0");

            List<DataRow> dataRows = DBUtility.GetDataRowsFromDB(sqlStatement, conditions, false);

            attrNames = DBUtility.GetInstanceDataFromDataRow<AttributeName>(dataRows);

            return attrNames;
        }

        /// <summary>
        /// This method gets all devices from database by deviceID if it is not empty
        /// </summary>
        /// <returns>a device list0</returns>
        public static List<DBDevice> GetDevices(string deviceID)
        {
            List<DBDevice> dbDevices = new List<DBDevice>();

            Dictionary<string, object> conditions = new Dictionary<string, object>();
            string sqlStatement = "Select * From Devices";

            // A blank device ID returns every device; otherwise the trimmed ID is added as a
            // condition. SaveDeviceBasicDataToDB uses a non-empty result to choose update over
            // insert.
            conditions.Add("DeviceTypeID", ">=0");
            if(deviceID != null && deviceID.Trim().Length > 0)
            {
                deviceID = deviceID.Trim();
                conditions.Add("DeviceID", deviceID);
            }

            List<DataRow> dataRows = DBUtility.GetDataRowsFromDB(sqlStatement, conditions, false);

            dbDevices = DBUtility.GetInstanceDataFromDataRow<DBDevice>(dataRows);

            return dbDevices;
        }

        /// <summary>
        /// This method gets device attributes from database by the input para deviceID
        /// </summary>
        /// <param name="deviceID">device ID in struing format s</param>
        /// <returns>Retunrs attribute list</returns>
        public static List<DeviceAttribute> GetDeviceAttributes(string deviceID)
        {
            List<DeviceAttribute> devAttrs = new List<DeviceAttribute>();

            Dictionary<string, object> conditions = new Dictionary<string, object>();

            string sqlStatement = "Select * from vwDeviceAttributes";

            conditions.Add("DeviceAttributeID", ">=0");
            if(deviceID != null && deviceID.Trim().Length > 0)
            {
                deviceID = deviceID.Trim();
                conditions.Add("DeviceID", deviceID);
            }

            List<DataRow> dataRows = DBUtility.GetDataRowsFromDB(sqlStatement, conditions, false);

            devAttrs = DBUtility.GetInstanceDataFromDataRow<DeviceAttribute>(dataRows);

            // After the query, the list is filtered again in memory, keeping rows whose trimmed
            // DeviceID equals the trimmed input. Stored IDs with surrounding spaces therefore
            // still match.
            if(devAttrs != null && devAttrs.Count > 0 && deviceID != null && deviceID.Trim().Length > 0)
            {
                devAttrs = devAttrs.FindAll(x => x.DeviceID.Trim() == deviceID);
            }

            if(devAttrs != null && devAttrs.Count > 0)
            {
                foreach(DeviceAttribute item in devAttrs)
                {
                    if(item != null)
                    {
                        // Serial-number values, matched by the name "serialnumber" or "serial
                        // number" in any case, are decrypted (mode 1) in place on the returned
                        // objects. If the key cannot be loaded, GetStringForCryption returns an
                        // empty string and the value comes back blank.
                        if(item.AttributeName.ToLower() == "serialnumber" || item.AttributeName.ToLower() == "serial number")
                        {
                            if(item.DefaultValue != null && item.DefaultValue.Trim().Length > 0)
                            {
                                item.DefaultValue = GetStringForCryption(item.DefaultValue.Trim(), 1);
                            }
                        }
                    }
                }
            }

            return devAttrs;
        }

        /// <summary>
        /// This method gets all device configurations from the datatable
        /// </summary>
        /// <returns>Retunrs configuration list</returns>
        public static List<DeviceConfiguration> GetDeviceConfigurations(string deviceID)
        {
            List<DeviceConfiguration> deviceConfigurations = new List<DeviceConfiguration>();
            Dictionary<string, object> conditions = new Dictionary<string, object>();

            string sqlStatement = "Select * from vwDeviceConfigurations";

            // With a device ID, only configurations whose ConnectionType is 0 or negative are
            // kept. With a blank ID, the whole view is returned without a type filter.
            conditions.Add("DeviceConfigID", ">=0");
            if(deviceID != null && deviceID.Trim().Length > 0)
            {
                deviceID = deviceID.Trim();
                conditions.Add("DeviceID", deviceID);
            }

            List<DataRow> dataRows = DBUtility.GetDataRowsFromDB(sqlStatement, conditions, false);
            deviceConfigurations = DBUtility.GetInstanceDataFromDataRow<DeviceConfiguration>(dataRows);
            if(deviceConfigurations != null && deviceConfigurations.Count > 0 && deviceID != null && deviceID.Length > 0)
            {
                deviceConfigurations = deviceConfigurations.FindAll(x => x.DeviceID.Trim() == deviceID && x.ConnectionType <= 0);
            }

            return deviceConfigurations;
        }

        /// <summary>
        /// This method gets all device connection configurations from databse by deviceID
        /// </summary>
        /// <param name="deviceID">Device ID</param>
        public static List<IList<DeviceConfiguration>> GetDeviceConfigurationList(string deviceID)
        {
            List<IList<DeviceConfiguration>> devConfigurations = new List<IList<DeviceConfiguration>>();

            List<DeviceConfiguration> connectionItem = null;
            List<DeviceConfiguration> configAllItems = null;
            Dictionary<string, object> conditions = new Dictionary<string, object>();
            string sqlStatement = "Select * from vwDeviceConfigurations";
            int maxConnectionType = 0;

            conditions.Add("DeviceConfigID", ">=0");
            if(deviceID != null && deviceID.Trim().Length > 0)
            {
                deviceID = deviceID.Trim();
                conditions.Add("DeviceID", deviceID);
            }

            List<DataRow> dataRows = DBUtility.GetDataRowsFromDB(sqlStatement, conditions, false);
            configAllItems = DBUtility.GetInstanceDataFromDataRow<DeviceConfiguration>(dataRows);

            // Groups one device's configurations by ConnectionType, from -1 up to the highest type
            // present, and skips empty groups; types below -1 are left out. Example: types {-1, 0,
            // 2} give three groups in that order, with none for 1. A blank device ID returns an
            // empty list.
            if(configAllItems != null && configAllItems.Count > 0 && deviceID != null && deviceID.Length > 0)
            {
                maxConnectionType = configAllItems.OrderByDescending(x => x.ConnectionType).First().ConnectionType;
                for(int i = -1; i <= maxConnectionType; i++)
                {
                    connectionItem = configAllItems.FindAll(x => x.DeviceID.Trim() == deviceID && x.ConnectionType == i);

                    if(connectionItem != null && connectionItem.Count > 0)
                    {
                        devConfigurations.Add(connectionItem);
                    }
                }
            }
            return devConfigurations;
        }

        /// <summary>
        /// This method gets all device settings from datatable
        /// </summary>
        /// <returns>Retunrs setting list</returns>
        public static List<DeviceSetting> GetDeviceSettings(string deviceID)
        {
            List<DeviceSetting> deviceSettings = new List<DeviceSetting>();

            Dictionary<string, object> conditions = new Dictionary<string, object>();

            string sqlStatement = "Select * From DeviceSettings";

            conditions.Add("DeviceSettingID", ">=0");
            if(deviceID != null && deviceID.Trim().Length > 0)
            {
                deviceID = deviceID.Trim();
                conditions.Add("DeviceID", deviceID);
            }

            List<DataRow> dataRows = DBUtility.GetDataRowsFromDB(sqlStatement, conditions, false);

            deviceSettings = DBUtility.GetInstanceDataFromDataRow<DeviceSetting>(dataRows);

            if(deviceSettings != null && deviceSettings.Count > 0 && deviceID != null && deviceID.Length > 0)
            {
                deviceSettings = deviceSettings.FindAll(x => x.DeviceID.Trim() == deviceID);
            }
            return deviceSettings;
        }

        /// <summary>
        /// This method checks if the input data is valid
        /// </summary>
        /// <param name="JSONdata">The input information in JSON format</param>
        /// <returns>True or False </returns>
        public static bool IsValidJSONData(string entityName, string JSONdata)
        {
            bool isValidData = false; // initialize as false

            List<AttributeType> attributeTypes = null;
            List<AttributeName> attributeNames = null;

            string chkColumnName = "";
            string errMsg = "";
            Entity entity = DBUtility.GetEntityFromName(entityName);
            List<DataColumn> colItems = null;

            // SolutionExecution has no entity of its own, so the column checks use the
            // SolutionTransaction entity. Its EntityName is overwritten to "SolutionExecution"
            // after those checks so that the switch reaches the execution case.
            if(entityName == "SolutionExecution")
            {
                entity = DBUtility.GetEntityFromName("SolutionTransaction");
            }

            if(entityName == null || entityName.Trim().Length == 0 || entity == null || entity.EntityID <= 0)
            {
                ResultItem = logger.Error(900000, "Invalid entity", 0);
                return isValidData;
            }

            if(JSONdata == null || JSONdata.Trim().Length == 0)
            {
                errMsg = "Can't save " + entity.EntityName + " to database due to empty JSON data";
                ResultItem = logger.Error(900000, errMsg, 0);
                return isValidData;
            }

            colItems = DBUtility.GetEntityColumns(entity.EntityID);

            if(colItems == null || colItems.Count == 0)
            {
                ResultItem = logger.Error(900000, "Can't get data columns for the entity " + entity.EntityName, 0);
                return isValidData;
            }

            // Every entity column must have a non-blank name; the first blank one ends the check
            // as invalid. After this loop the data counts as valid and the switch can only turn
            // that to false, so an entity name with no case is valid once its columns pass.
            foreach(DataColumn item in colItems)
            {
                chkColumnName = item.ColumnName;

                if(chkColumnName == null || chkColumnName.Trim().Length == 0)
                {
                    isValidData = false;
                    ResultItem = logger.Error(900000, "Data Column with empty name", 0);
                    return isValidData;
                }
            }

            isValidData = true;

            if(entityName == "SolutionExecution")
            {
                entity.EntityName = entityName;
            }

            try
            {
                switch(entity.EntityName.ToLower())
                {
                    case "device":
                        List<DBDevice> devices = JsonConvert.DeserializeObject<List<DBDevice>>(JSONdata); // deserialize JSON
                        // The Device case needs some item with a DeviceID and some item with a
                        // DeviceType, not necessarily the same item. The configuration, setting,
                        // transaction and troubleshooting-log cases follow the same any-item
                        // pattern with their own pair of fields.
                        if(devices != null && devices.Count > 0 && devices.FirstOrDefault(x => x.DeviceID != null && x.DeviceID.Length > 0) != null && devices.FirstOrDefault(x => x.DeviceType != null && x.DeviceType.Trim().Length > 0) != null)
                        {

                        }
                        else
                        {
                            errMsg = "Can't save Device info due to invalid data";
                            ResultItem = logger.Error(900000, errMsg, 0);
                            isValidData = false;
                        }

                        break;
                    case "deviceattribute":
                        List<DeviceAttribute> devAttributes = null;
                        attributeTypes = GetAttributeTypes();
                        attributeNames = GetAttributeNames();

                        // Missing attribute types or names mark the data invalid, but the JSON is
                        // still parsed. Nothing afterwards resets the flag, so the result stays
                        // false.
                        if(attributeTypes == null || attributeTypes.Count == 0 || attributeNames == null || attributeNames.Count == 0)
                        {
                            errMsg = (attributeTypes == null || attributeTypes.Count == 0) ? "Can't get attribute types from database" : "Can't get attribute names from database";
                            ResultItem = logger.Error(900000, "Can't save device attributes to database due to " + errMsg, 0);
                            isValidData = false;
                        }

                        devAttributes = JsonConvert.DeserializeObject<List<DeviceAttribute>>(JSONdata); // deserialize JSON

                        if(devAttributes != null && devAttributes.Count > 0)
                        {

                        }
                        else
                        {
                            errMsg = "Can't save device attributes to database due to invalid JSON data";
                            ResultItem = logger.Error(900000, errMsg, 0);
                            isValidData = false;
                        }

                        break;
                    case "deviceconfiguration":
                        List<DeviceConfiguration> devConfigurations = JsonConvert.DeserializeObject<List<DeviceConfiguration>>(JSONdata); // deserialize JSON
                        if(devConfigurations != null && devConfigurations.Count > 0 && devConfigurations.FirstOrDefault(x => x.DeviceID != null && x.DeviceID.Length > 0) != null && devConfigurations.FirstOrDefault(y => y.DependentDeviceID != null && y.DependentDeviceID.Length > 0) != null)
                        {

                        }
                        else
                        {
                            errMsg = "Can't save configuration data due to missing device ID or dependent Device ID";
                            ResultItem = logger.Error(900000, errMsg, 0);
                            isValidData = false;
                        }

                        break;
                    case "devicesetting":
                        List<DeviceSetting> devSettings = JsonConvert.DeserializeObject<List<DeviceSetting>>(JSONdata); // deserialize JSON
                        if(devSettings != null && devSettings.Count > 0 && devSettings.FirstOrDefault(x => x.DeviceID != null && x.DeviceID.Length > 0) != null && devSettings.FirstOrDefault(x => x.DeviceInstanceID != null && x.DeviceInstanceID.Length > 0) != null)
                        {

                        }
                        else
                        {
                            errMsg = "Can't save device instance settings to database due to invalid data";
                            ResultItem = logger.Error(900000, errMsg, 0);
                            isValidData = false;
                        }

                        break;
                    case "solutiontransaction":
                        List<SolutionTransaction> solTransactions = JsonConvert.DeserializeObject<List<SolutionTransaction>>(JSONdata); // deserialize JSON
                        if(solTransactions != null && solTransactions.Count > 0 && solTransactions.FirstOrDefault(x => x.DeviceID != null && x.DeviceID.Length > 0) != null && solTransactions.FirstOrDefault(x => x.SolutionID > 0) != null)
                        {

                        }
                        else
                        {
                            errMsg = "Can't save solution transaction to database due to invalid data";
                            ResultItem = logger.Error(900000, errMsg, 0);
                            isValidData = false;
                        }

                        break;
                    case "troubleshootinglog":
                        List<TroubleshootingLog> logItems = JsonConvert.DeserializeObject<List<TroubleshootingLog>>(JSONdata); // deserialize JSON
                        if(logItems != null && logItems.Count > 0 && logItems.FirstOrDefault(x => x.TransactionID > 0) != null && logItems.FirstOrDefault(x => x.SolutionSequenceID > 0) != null)
                        {

                        }
                        else
                        {
                            errMsg = "Can't save troubleshooting log to database due to invalid data";
                            ResultItem = logger.Error(900000, errMsg, 0);
                            isValidData = false;
                        }

                        break;
                    case "solutionexecution":
                        List<ExecutionResult> execResults = JsonConvert.DeserializeObject<List<ExecutionResult>>(JSONdata); // deserialize JSON
                        if(execResults == null || execResults.Count == 0)
                        {
                            errMsg = "Can't save solution execution to database due to invalid data";
                            ResultItem = logger.Error(900000, errMsg, 0);
                            isValidData = false;
                        }
                        break;
                    default:

                        break;
                }

            }
            catch(Exception ex)
            {
                // Any exception inside the switch, such as malformed JSON or JSON that does not
                // match the list type, is logged and makes the data invalid instead of propagating
                // to the caller.
                errMsg = "Can't save " + entity.EntityName + " to database due to " + ex.Message;
                ResultItem = logger.Error(900000, errMsg, 0);
                isValidData = false;
            }
            return isValidData;
        }


        /// <summary>
        /// This method saves updated device basic information to database
        /// The input parameter is a device
        /// </summary>
        /// <param name="device">Device with properties</param>
        /// <returns>True or False</returns>
        public static bool SaveDeviceBasicDataToDB(DBDevice device)
        {
            bool isSaved = false;
            int deviceTypeID = 0;
            string entityName = "Device";
            string errMsg = "";
            Entity entity = null;
            List<DataColumn> dataColumns = null;
            List<DataRow> dataRows = new List<DataRow>();
            List<DBDevice> devices = null;
            List<DeviceType> deviceTypes = null;
            DataTable dataTable = null;
            DataRow row = null;

            if(device == null || device.DeviceID == null || device.DeviceID.Trim().Length == 0 || device.DeviceType == null || device.DeviceType.Trim().Length == 0)
            {
                // errMsg names the first missing piece: a null device, else a blank DeviceID, else
                // a blank DeviceType. Example: DeviceID "X" with DeviceType "  " logs "empty
                // device type".
                errMsg = (device == null) ? "Empty device data" : (device.DeviceID != null && device.DeviceID.Trim().Length > 0) ? "empty device type" : "empty device ID";
                ResultItem = logger.Error(900000, "Can't save device info to database due to " + errMsg, 0);
                return isSaved;
            }

            device.DeviceID = device.DeviceID.Trim();

            entity = DBUtility.GetEntityFromName(entityName);
            dataColumns = DBUtility.GetEntityColumns(entity.EntityID);

            deviceTypes = GetAllDeviceTypeFromDB();

            if(deviceTypes == null || deviceTypes.Count == 0)
            {
                ResultItem = logger.Error(900000, "Can't get device type from database", 0);
                return isSaved;
            }

            // The type is matched by name ignoring case. TypeName is trimmed but device.DeviceType
            // is not, so a type given as " Camera" finds no match and the save is refused.
            DeviceType deviceType = deviceTypes.FirstOrDefault(y => y.TypeName.Trim().ToLower() == device.DeviceType.ToLower());
            if(deviceType == null || deviceType.DeviceTypeID <= 0)
            {
                ResultItem = logger.Error(900000, "Can't find device type in database for " + device.DeviceType, 0);
                return isSaved;
            }

            deviceTypeID = deviceType.DeviceTypeID;

            dataTable = new DataTable();
            dataTable.TableName = entity.TableName;

            foreach(DataColumn col in dataColumns)
            {
                dataTable.Columns.Add(col);
            }

            row = dataTable.NewRow();
            row["DeviceID"] = device.DeviceID;
            row["DeviceTypeID"] = deviceTypeID;
            row["Name"] = device.Name;
            row["ClassGuid"] = device.ClassGuid;
            row["PNPClass"] = device.PNPClass;
            row["PNPDeviceID"] = device.PNPDeviceID;
            row["Model"] = device.Model;
            row["Manufacturer"] = device.Manufacturer;
            row["Vendor"] = device.Vendor;
            dataRows.Add(row);

            // Upserts by DeviceID. An existing device is updated keyed on DeviceID, otherwise a
            // new row is inserted with the resolved DeviceTypeID.
            devices = GetDevices(device.DeviceID);

            if(devices != null && devices.Count > 0)
            {
                isSaved = DM.UpdateInformationDataToDB(entity, dataRows, new List<string> { "DeviceID" });
            }
            else
            {
                isSaved = DM.AddInformationDataToDB(entity, dataRows);
            }


            return isSaved;
        }

        /// <summary>
        /// This method saves updated device attribute information to database
        /// The input parameter is a device attribute in JSON format
        /// </summary>
        /// <param name="attrJSONdata">A device attribute with JSON format</param>
        /// <returns>True or False</returns>
        public static bool SaveDeviceAttributeDataToDB(string attrJSONdata)
        {
            bool isSaved = false;

            string entityName = "DeviceAttribute";
            string errMsg = "";
            Entity entity = null;
            List<DataRow> dataRows = new List<DataRow>();
            List<DeviceAttribute> devAttributes = null;
            List<AttributeName> attrNameTypes = null;
            AttributeName attrNameType = null;
            DeviceAttribute devAttribute = null;
            DataTable dataTable = null;
            DataRow row = null;

            if(attrJSONdata == null || attrJSONdata.Trim().Length == 0)
            {
                errMsg = "Empty device attribute data";
                ResultItem = logger.Error(900000, "Can't save device attributes to database due to " + errMsg, 0);
                return isSaved;
            }

            entity = DBUtility.GetEntityFromName(entityName);
            List<DataColumn> columnItems = DBUtility.GetEntityColumns(entity.EntityID);

            dataTable = new DataTable();
            dataTable.TableName = entity.TableName;

            foreach(DataColumn col in columnItems)
            {
                dataTable.Columns.Add(col);
            }

            // JSON names must match a database AttributeName ignoring case and surrounding spaces.
            // Items that don't match, or that have a blank name, are skipped without logging.
            attrNameTypes = GetAttributeNames();
            devAttributes = JsonConvert.DeserializeObject<List<DeviceAttribute>>(attrJSONdata); // deserialize JSON

            // devAttributes is reassigned inside this loop, but foreach already holds the
            // enumerator of the deserialized list, so iteration still covers every JSON item.
            foreach(DeviceAttribute item in devAttributes)
            {
                ///
                /// Align attribute name with database
                ///
                if(item != null && item.AttributeName != null && item.AttributeName.Trim().Length > 0)
                {
                    if(attrNameTypes.FirstOrDefault(y => y.Name.ToLower() == item.AttributeName.Trim().ToLower()) == null)
                    {
                        continue;
                    }

                    item.AttributeName = item.AttributeName.Trim();
                    attrNameType = attrNameTypes.FirstOrDefault(y => y.Name.ToLower() == item.AttributeName.ToLower());

                    if(attrNameType == null || attrNameType.AttributeNameID == 0)
                    {
                        ResultItem = logger.Error(900000, "Can't find the attribute name " + item.AttributeName + " in database", 0);
                    }
                    else
                    {
                        item.AttributeNameID = attrNameType.AttributeNameID;

                        // Existing attributes are looked up per item by device and
                        // AttributeNameID. A match is updated through its DeviceAttributeID;
                        // otherwise a row with DeviceAttributeID 0 is inserted.
                        devAttributes = GetDeviceAttributes(item.DeviceID);

                        devAttribute = null;


                        if(devAttributes != null && devAttributes.Count > 0 && item.AttributeNameID > 0)
                        {
                            devAttribute = devAttributes.FirstOrDefault(y => y.AttributeNameID == item.AttributeNameID);
                        }

                        dataRows.Clear();

                        row = dataTable.NewRow();

                        row["DeviceAttributeID"] = (devAttribute == null) ? 0 : devAttribute.DeviceAttributeID;
                        row["AttributeNameID"] = attrNameType.AttributeNameID;
                        row["DeviceID"] = item.DeviceID.Trim();
                        row["DefaultValue"] = item.DefaultValue;
                        if(item.DefaultValue != null && attrNameType.Name.ToLower() != "serialnumber" && attrNameType.Name.ToLower() != "serial number") // make sure the serial number will not been encrpted because it has encrypted in RTP
                        {
                            // Mode 0 encrypts. If the key cannot be loaded, the stored value
                            // becomes an empty string.
                            row["DefaultValue"] = GetStringForCryption(item.DefaultValue.Trim(), 0);
                        }

                        dataRows.Add(row);

                        if(devAttribute != null && devAttribute.DeviceAttributeID > 0)
                        {
                            isSaved = DM.UpdateInformationDataToDB(entity, dataRows, new List<string> { "DeviceAttributeID" });
                        }
                        else
                        {
                            isSaved = DM.AddInformationDataToDB(entity, dataRows);
                        }


                        // Stops at the first failed save. The result is that of the last save, and
                        // it is false when no item reached a save.
                        if(isSaved == false)
                        {
                            break;
                        }
                    }
                }
            }

            return isSaved;
        }

        /// <summary>
        /// Save DeviceConfig into database please have correct device typeID in the devcieAttribute
        /// </summary>
        /// <param name="configItem">device configuration</param>
        /// <returns>true if success false if fail</returns>
        public static bool SaveDeviceConfigurationDataToDB(DeviceConfiguration configItem)
        {
            bool isSaved = false;
            string errMsg = "";
            string entityName = "DeviceConfiguration";
            Entity entity = null;
            List<DataRow> dataRows = new List<DataRow>();
            List<DeviceConfiguration> devConfigs = null;
            DeviceConfiguration devCfgItem = null;
            DataTable dataTable = null;
            DataRow row = null;


            if(configItem == null || configItem.DeviceID == null || configItem.DeviceID.Trim().Length == 0 || configItem.DependentDeviceID == null || configItem.DependentDeviceID.Trim().Length == 0)
            {
                errMsg = "Can't save configuration info to database due to Empty data";
                ResultItem = logger.Error(900000, errMsg, 0);
                return isSaved;
            }

            entity = DBUtility.GetEntityFromName(entityName);
            List<DataColumn> columnItems = DBUtility.GetEntityColumns(entity.EntityID);

            dataTable = new DataTable();
            dataTable.TableName = entity.TableName;

            foreach(DataColumn col in columnItems)
            {
                dataTable.Columns.Add(col);
            }

            // Works in two stages. First it makes sure a DeviceConfiguration row exists for this
            // DeviceID and DependentDeviceID pair, matched ignoring case; then it upserts that
            // row's DeviceConnection entry. Existing rows are found by flattening the
            // ConnectionType groups from GetDeviceConfigurationList.
            devConfigs = GetDeviceConfigurationList(configItem.DeviceID).SelectMany(x => x).ToList<DeviceConfiguration>();

            if(devConfigs != null && devConfigs.Count > 0)
            {
                devCfgItem = devConfigs.FirstOrDefault(y => y.DeviceID.ToLower() == configItem.DeviceID.ToLower() && y.DependentDeviceID.ToLower() == configItem.DependentDeviceID.ToLower());
            }

            if(devCfgItem == null || devCfgItem.DeviceConfigID <= 0)
            {
                row = dataTable.NewRow();
                row["DeviceID"] = configItem.DeviceID;
                row["DependentDeviceID"] = configItem.DependentDeviceID;
                dataRows.Add(row);

                isSaved = DM.AddInformationDataToDB(entity, dataRows);

                if(isSaved == true)
                {
                    // After an insert, the shared DataManager used by every helper is replaced
                    // with a new instance over the same provider. The list is then read again to
                    // obtain the new row's DeviceConfigID from the database.
                    DM = new DataManager(_dbProvider);
                    devConfigs = GetDeviceConfigurationList(configItem.DeviceID).SelectMany(x => x).ToList<DeviceConfiguration>();
                    devCfgItem = devConfigs.FirstOrDefault(y => y.DeviceID.ToLower() == configItem.DeviceID.ToLower() && y.DependentDeviceID.ToLower() == configItem.DependentDeviceID.ToLower());
                }
            }


            // Reaching this point without a positive DeviceConfigID, because the insert failed or
            // the new row was not found on re-read, logs an error and returns isSaved. That value
            // is true if the insert itself succeeded.
            if(devCfgItem == null || devCfgItem.DeviceConfigID <= 0)
            {
                errMsg = "Can't save device connection to database due to invalid device configuration data";
                ResultItem = logger.Error(900000, errMsg, 0);
                return isSaved;
            }

            configItem.DeviceConfigID = devCfgItem.DeviceConfigID;

            // Start of save device connection
            entityName = "DeviceConnection";
            entity = DBUtility.GetEntityFromName(entityName);
            columnItems = DBUtility.GetEntityColumns(entity.EntityID);

            dataTable = new DataTable();
            dataTable.TableName = entity.TableName;

            foreach(DataColumn col in columnItems)
            {
                dataTable.Columns.Add(col);
            }

            dataRows.Clear();

            row = dataTable.NewRow();

            row["DeviceConfigID"] = configItem.DeviceConfigID;
            row["ConnectionType"] = configItem.ConnectionType;
            row["Address"] = configItem.Address;
            row["OrderID"] = configItem.OrderID;

            dataRows.Add(row);

            // The connection is matched by exact-case DeviceID, DependentDeviceID and
            // ConnectionType. A match is updated keyed on DeviceConfigID plus ConnectionType;
            // otherwise a new connection row is inserted.
            devCfgItem = devConfigs.FirstOrDefault(y => y.DeviceID == configItem.DeviceID && y.DependentDeviceID == configItem.DependentDeviceID && y.ConnectionType == configItem.ConnectionType);

            if(devCfgItem == null || devCfgItem.DeviceConfigID <= 0)
            {
                isSaved = DM.AddInformationDataToDB(entity, dataRows);
            }
            else
            {
                isSaved = DM.UpdateInformationDataToDB(entity, dataRows, new List<string> { "DeviceConfigID", "ConnectionType" });
            }

            return isSaved;
        }


        /// <summary>
        /// This method saves device setting to database. Please have correct deviceTypeID in the deviceSetting
        /// Please make sure the deviceTupeID in the device table is correct and correspondence to device ID
        /// </summary>
        /// <param name="settingJSON">json string</param>
        /// <returns>true if success false if fail</returns>
        public static bool SaveDeviceSettingDataToDB(string settingJSON)
        {
            bool isSaved = false;
            string entityName = "DeviceSetting";
            Entity entity = null;
            DeviceAttribute devAttribute = null;
            List<DataRow> dataRows = new List<DataRow>();
            List<DeviceAttribute> devAttributes = null;
            List<DeviceSetting> devSettings = null;
            DataTable dataTable = null;
            DataRow row = null;


            devSettings = JsonConvert.DeserializeObject<List<DeviceSetting>>(settingJSON);

            entity = DBUtility.GetEntityFromName(entityName);
            List<DataColumn> columnItems = DBUtility.GetEntityColumns(entity.EntityID);

            dataTable = new DataTable();
            dataTable.TableName = entity.TableName;

            foreach(DataColumn col in columnItems)
            {
                dataTable.Columns.Add(col);
            }

            /*
             * For each device setting item
             * Refine device settings data from JSON to make sure they are valid
             * */
            foreach(DeviceSetting item in devSettings)
            {
                // Items without a device ID, instance ID or setting name are skipped silently. The
                // kept values are trimmed before lookup and storage.
                if(item == null || item.DeviceID == null || item.DeviceID.Trim().Length == 0 || item.DeviceInstanceID == null || item.DeviceInstanceID.Trim().Length == 0 || item.TimeStamp.ToString().Trim().Length == 0 || item.SettingName == null || item.SettingName.Trim().Length == 0)
                {
                    continue; // skip invalid record
                }

                item.DeviceID = item.DeviceID.Trim();
                item.DeviceInstanceID = item.DeviceInstanceID.Trim();
                item.SettingName = item.SettingName.Trim();

                devAttributes = GetDeviceAttributes(item.DeviceID);

                if(devAttributes == null || devAttributes.Count == 0)
                {
                    ResultItem = logger.Error(900000, "Can't save device instance settings to database due to empty device attribute for the device " + item.DeviceID, 0);
                    continue;
                }

                // SettingName must equal, ignoring case, one of the device's AttributeNames. The
                // row stores that DeviceAttributeID rather than the name, and unmatched names are
                // skipped without logging.
                devAttribute = devAttributes.FirstOrDefault(s => s.AttributeName.ToLower() == item.SettingName.ToLower());
                if(devAttribute == null || devAttribute.DeviceAttributeID <= 0)
                {
                    continue;
                }

                dataRows.Clear();
                row = dataTable.NewRow();

                row["DeviceAttributeID"] = devAttribute.DeviceAttributeID;
                row["TimeStamp"] = item.TimeStamp.ToString();
                row["DeviceInstanceID"] = item.DeviceInstanceID;
                row["SettingValue"] = item.SettingValue;
                dataRows.Add(row);

                // Settings are always inserted, never updated, so each call adds new rows. The
                // loop stops at the first failed insert, and the method returns false when nothing
                // was inserted.
                isSaved = DM.AddInformationDataToDB(entity, dataRows);

                if(isSaved == false)
                {
                    break;
                }
            }

            return isSaved;
        }

        /// <summary>
        /// This method determines the device type by the input information
        /// </summary>
        /// <returns>a device type id accorring to the device type database</returns>
        /// <param name="deviceID">Device ID</param>
        /// <param name="ptItems">property values</param>
        private static int GetDeviceTypeFromProperties(string deviceID, IDictionary<string, string> ptItems)
        {
            int deviceType = 0;
            string name = "";

            List<DeviceType> deviceTypeItems = GetAllDeviceTypeFromDB();

            if(deviceTypeItems == null || deviceTypeItems.Count == 0)
            {
                ResultItem = logger.Error(900000, "Can't get device type list from database", 0);
                return deviceType;
            }

            DeviceType deviceDefType = null;

            // Only one property is used, chosen in priority order: DeviceType, then PNPClass, then
            // ClassName. DeviceType and PNPClass match a type whose TypeName contains the value;
            // ClassName matches the other way round, a TypeName found inside the value. Matching
            // ignores case and takes the first type in list order.
            if(ptItems.ContainsKey("DeviceType") && ptItems["DeviceType"] != null && ptItems["DeviceType"].Trim().Length > 0)
            {
                name = ptItems["DeviceType"].Trim();
                deviceDefType = deviceTypeItems.FirstOrDefault(s => s.TypeName.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0);
            }
            else if(ptItems.ContainsKey("PNPClass") && ptItems["PNPClass"] != null && ptItems["PNPClass"].Trim().Length > 0)
            {
                name = ptItems["PNPClass"];
                deviceDefType = deviceTypeItems.FirstOrDefault(s => s.TypeName.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0);
            }
            else if(ptItems.ContainsKey("ClassName") && ptItems["ClassName"] != null && ptItems["ClassName"].Trim().Length > 0)
            {
                name = ptItems["ClassName"];
                deviceDefType = deviceTypeItems.FirstOrDefault(s => name.IndexOf(s.TypeName, StringComparison.OrdinalIgnoreCase) >= 0);
            }

            if(deviceDefType != null && deviceDefType.DeviceTypeID > 0)
            {
                deviceType = deviceDefType.DeviceTypeID;
            }
            else if(deviceID != null && deviceID.Length > 0)
            {
                // Fallback when no property matched: the part of the device ID before the first
                // backslash is searched for as a substring of the type names. Example:
                // "USB\\VID_1" searches for "USB", and an ID without a backslash is searched
                // whole. A result of 0 means no type was found.
                int separatorIndex = deviceID.IndexOf("\\");
                name = (separatorIndex >= 0) ? deviceID.Substring(0, separatorIndex) : deviceID;
                deviceDefType = deviceTypeItems.FirstOrDefault(s => s.TypeName.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0);

                if(deviceDefType != null && deviceDefType.DeviceTypeID > 0)
                {
                    deviceType = deviceDefType.DeviceTypeID;
                }

            }

            return deviceType;
        }


        /// <summary>
        /// This method encrypt or decrpt string with key
        /// </summary>
        /// <returns>Encrypted/Decrpted string </returns>
        /// <param name="inputData">Input data</param>
        /// <param name="cryptionMode">0 for enctypt and other for decryption</param>
        private static string GetStringForCryption(string inputData, int cryptionMode)
        {
            string outputData = "";
            string errMsg = "";

            // A blank input returns an empty string without loading the key.
            if(inputData == null || inputData.Trim().Length == 0)
            {
                return outputData;
            }

            // The key is loaded only while the cached field is blank. It is read from README.md,
            // resolved against the current working directory, and each failure logs an error and
            // returns an empty string instead of the input.
            if(encryptionKey == null || encryptionKey.Trim().Length == 0) // read key from the README.md
            {
                if(File.Exists("README.md") == false)
                {
                    errMsg = "Can't encrpt/decrpt due to missing the file README.md";
                    ResultItem = logger.Error(900000, errMsg, 0);
                    return outputData;
                }

                string content = File.ReadAllText("README.md");

                if(content == null || content.IndexOf("EncryptionKey:") < 0)
                {
                    errMsg = "Can't encrpt/decrpt due to missing the Encryption Key in the file README.md";
                    ResultItem = logger.Error(900000, errMsg, 0);
                    return outputData;
                }

                // Takes everything from the first marker on, trims it, removes the marker and cuts
                // at the first line break. Example: content "x\nEncryptionKey: abc\r\nMore" gives
                // " abc\r\nMore", then " abc", and the final Trim leaves "abc".
                encryptionKey = content.Substring(content.IndexOf("EncryptionKey:")).Trim().Replace("EncryptionKey:", "").TrimEnd('\r', '\n');

                /// just in case the end is not '\r','\n', using the following just make sure to get correct key:
                /// 
                encryptionKey = encryptionKey.Contains('\r') ? encryptionKey.Substring(0, encryptionKey.IndexOf('\r')) : encryptionKey;
                encryptionKey = encryptionKey.Contains('\n') ? encryptionKey.Substring(0, encryptionKey.IndexOf('\n')) : encryptionKey;

                // A blank extracted key is not kept, so the next call reads the file again.
                if(encryptionKey == null || encryptionKey.Trim().Length == 0)
                {
                    errMsg = "Can't encrpt/decrpt due to empty Encryption Key in the file README.md";
                    ResultItem = logger.Error(900000, errMsg, 0);
                    return outputData;
                }

                encryptionKey = encryptionKey.Trim();
            }

            // A cryptionMode of 0 or below encrypts, and anything above decrypts.
            // SaveDeviceAttributeDataToDB passes 0 and GetDeviceAttributes passes 1.
            outputData = (cryptionMode <= 0) ? cryOperator.Encrypt(encryptionKey, inputData) : cryOperator.Decrypt(encryptionKey, inputData);

            return outputData;
        }

    }
}
