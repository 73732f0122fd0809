/*
 * Tests run DBDataHandler against a shared database fixture, covering the reading of solutions,
 * sequences, parameters and actions, and the saving of devices, transactions, logs and execution
 * results. Most tests first save their input as JSON through the Json helper imported from
 * DeviceTests, then call the handler or query the database directly through the fixture. Each test
 * uses its own device IDs or transaction ID, and its checks filter on them. The expected solution,
 * sequence and action values depend on rows the database holds before the test runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.Vision.Models.DNA;
using Xunit;
using static IXVEVO.Vision.Dirctr.DNA.DBHndl.Tests.DeviceTests;

namespace IXVEVO.Vision.Dirctr.DNA.DBHndl.Tests
{
    /// <summary>
    /// xUnit runs the tests of a collection one after another and gives them the same fixture
    /// instance, so rows written here stay visible to later tests.
    /// </summary>
    [Collection("DNA database")]
    public class SolutionTests
    {
        /// <summary>
        /// Used only for raw SQL checks: Execute returns rows as object arrays, with integer
        /// columns as long and dates as formatted text, which is why expected values carry L
        /// suffixes and date strings.
        /// </summary>
        private readonly DatabaseFixture db;
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test gets a fresh handler.
        /// </summary>
        private readonly DBDataHandler handler = new DBDataHandler();

        public SolutionTests(DatabaseFixture fixture)
        {
            db = fixture;
        }

        [Fact]
        public void CollectionSolution_FindsByDeviceTypeSolutionAndSolutionType()
        {
            // The arguments (1, 0, 1) must give solutions 1 and 2 in that order, and (0, 3, 0)
            // exactly solution 3, whose DeviceTypeID is 0.
            Assert.Equal(new[] { 1, 2 }, handler.CollectionSolutionFromDB(1, 0, 1).Select(x => x.SolutionID));
            Solution generic = Assert.Single(handler.CollectionSolutionFromDB(0, 3, 0));
            Assert.Equal(("Check the cable", 0, 1, 1), (generic.Name, generic.DeviceTypeID, generic.SolutionTypeID, generic.Rank));
            Assert.Empty(handler.CollectionSolutionFromDB(2, 0, 0));
        }

        [Fact]
        public void GenerateActionSequences_ReadsTheSequencesOfTheSolution()
        {
            Assert.Equal(new[] { "1:1:1", "2:2:2" }, handler.GenerateActionSequences(1).Select(x => x.SolutionSequenceID + ":" + x.SequenceID + ":" + x.ProcessID));
        }

        [Fact]
        public void GetDefaultActionParameters_ReadsTheParametersOfTheAction()
        {
            Assert.Equal(new[] { "ServiceName=Spooler", "Timeout=30" }, handler.GetDefaultActionParameters(1).Select(x => x.ParameterName + "=" + x.ParameterValue));
        }

        [Fact]
        public void GetAllSolutionForDevice_GivesItsTypeSolutionsWithTheirRank_ElseTheGenericOnes_AndTheNextIsTheBestRankedNotFailed()
        {
            // One Printer device and one Scanner device are stored in a single JSON payload.
            Assert.True(handler.SaveDeviceInfoToDB(Json(new DBDevice() { DeviceID = "SOL-12P", DeviceType = "Printer" }, new DBDevice() { DeviceID = "SOL-12S", DeviceType = "Scanner" })));

            // The printer gets solutions 1 and 2 with ranks 2 and 1, listed by SolutionID rather
            // than by rank.
            Assert.Equal(new[] { "1:2", "2:1" }, handler.GetAllSolutionForDevice("SOL-12P").Select(x => x.SolutionID + ":" + x.Rank));
            // The scanner gets no type-specific solutions, so the result is only solution 3, whose
            // device type is 0.
            Solution generic = Assert.Single(handler.GetAllSolutionForDevice("SOL-12S"));
            Assert.Equal((3, "Check the cable", 0, 1), (generic.SolutionID, generic.Name, generic.DeviceTypeID, generic.Rank));

            // Status -1 records solution 1 as failed for this device.
            Assert.True(handler.SaveSolutionTransactions(Json(new SolutionTransaction() { SolutionID = 1, DeviceID = "SOL-12P", Status = -1 })));
            // After that failure, DetermineNextSolution must return solution 2.
            Assert.Equal(2, DNADBUtilities.DetermineNextSolution("SOL-12P").SolutionID);
        }

        [Fact]
        public void GetDeviceSolutionActions_OrdersActionsBySequenceThenProcessActionSequence_AndKeepsTheSolutionTypeAskedFor()
        {
            Assert.True(handler.SaveDeviceInfoToDB(Json(new DBDevice() { DeviceID = "SOL-13", DeviceType = "Printer" })));

            List<SolutionAction> solutionActions = handler.GetDeviceSolutionActions("SOL-13", 1);
            // Actions are grouped per solution: 1, 2 and 3 for solution 1, and 4 and 5 for
            // solution 2.
            Assert.Equal(new[] { "1:1,2,3", "2:4,5" }, solutionActions.Select(s => s.SolutionID + ":" + string.Join(",", s.actions.Select(a => a.ActionID))));
            ActionList action = solutionActions[0].actions[0];
            Assert.Equal(("Printer", "Stop service", "Stop spooler", "sc", "stop {ServiceName}", true, 1), (solutionActions[0].DeviceTypeName, action.ActionName, action.ProcessName, action.CommandName, action.CommandParameters, action.InProcess, action.SolutionSequenceID));
            // The same device with solution type 2 must give an empty list.
            Assert.Empty(handler.GetDeviceSolutionActions("SOL-13", 2));
        }

        [Fact]
        public void SaveSolutionTransactions_StoresTheTransactionUnderTheNextID()
        {
            // IFNULL makes the expected ID 1 when the table is empty, otherwise one more than the
            // highest TransactionID.
            long nextID = (long)db.Execute("Select IFNULL(Max(TransactionID), 0) + 1 From SolutionTransactions")[0][0];
            SolutionTransaction transaction = new SolutionTransaction() { SolutionID = 2, DeviceID = "SOL-14", DeviceInstanceID = "I-14", Status = 1, OperatedCommands = "pnputil", PersonExecute = "tester", ResultLogs = "ok", TimeStart = new DateTime(2026, 1, 2, 3, 4, 5), TimeEnd = new DateTime(2026, 1, 2, 3, 5, 6) };

            Assert.True(handler.SaveSolutionTransactions(Json(transaction)));
            // The values follow the table's column order, with the ID first and the two times
            // last.
            Assert.Equal(new object[] { nextID, 2L, "SOL-14", "I-14", 1L, "pnputil", "tester", "ok", "2026-01-02 03:04:05", "2026-01-02 03:05:06" }, Assert.Single(db.Execute("Select * From SolutionTransactions Where DeviceID = 'SOL-14'")));
        }

        [Fact]
        public void SaveTroubleshootingLogs_StoresTheLog()
        {
            // TransactionID 1500 is set directly, and the check below finds the row through it.
            TroubleshootingLog log = new TroubleshootingLog() { TransactionID = 1500, Status = -1, DeviceConfigID = 3, SolutionSequenceID = 2, ActionID = 3, TimeStart = new DateTime(2026, 1, 2, 3, 4, 5), TimeEnd = new DateTime(2026, 1, 2, 3, 4, 9), ActionPerson = "tester", Logs = "service did not start" };

            Assert.True(handler.SaveTroubleshootingLogs(Json(log)));
            Assert.Equal(new object[] { -1L, 3L, 2L, 3L, "2026-01-02 03:04:05", "2026-01-02 03:04:09", "tester", "service did not start" }, Assert.Single(db.Execute("Select Status, DeviceConfigID, SolutionSequenceID, ActionID, TimeStart, TimeEnd, ActionPerson, Logs From TroubleshootingLogs Where TransactionID = 1500")));
        }

        [Fact]
        public void SaveSolutionExecutions_StoresSuccessWithStatus1_AndFailureWithStatusMinus1AndATroubleshootingLog()
        {
            ExecutionDetail success = new ExecutionDetail() { SolutionID = 1, DeviceID = "SOL-16", DeviceInstanceID = "I-16", Commands = "sc stop Spooler", SolutionStartTime = DateTime.Now, SolutionEndTime = DateTime.Now };
            // Only the failure carries an ErrorMessage and action fields, which the
            // troubleshooting log is expected to take.
            ExecutionDetail failure = new ExecutionDetail() { SolutionID = 2, DeviceID = "SOL-16", DeviceInstanceID = "I-16", Commands = "pnputil", ErrorMessage = "driver in use", SolutionSequenceID = 3, DeviceConfigID = 7, ActionID = 4, ActionStartTime = DateTime.Now, ActionEndTime = DateTime.Now };

            Assert.True(handler.SaveSolutionExecutions(Json(new ExecutionResult() { SuccessExecutions = new List<ExecutionDetail>() { success }, FailedExecutions = new List<ExecutionDetail>() { failure } })));
            // Ordering by TransactionID checks that the success (status 1) is stored before the
            // failure (status -1).
            Assert.Equal(new[] { "1:1", "2:-1" }, db.Execute("Select SolutionID, Status From SolutionTransactions Where DeviceID = 'SOL-16' Order By TransactionID").Select(r => r[0] + ":" + r[1]));
            // The join must find exactly one log, tied to the failed solution 2 and holding its
            // error message as Logs.
            Assert.Equal(new object[] { 2L, -1L, 3L, 7L, 4L, "driver in use" }, Assert.Single(db.Execute("Select t.SolutionID, l.Status, l.SolutionSequenceID, l.DeviceConfigID, l.ActionID, l.Logs From TroubleshootingLogs l Join SolutionTransactions t On t.TransactionID = l.TransactionID Where t.DeviceID = 'SOL-16'")));
        }

        [Fact]
        public void ResultCode_Is5000()
        {
            Assert.Equal(5_000, DnaDbHandlerResults.Code);
        }
    }
}
