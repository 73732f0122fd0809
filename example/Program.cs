/*
 * Builds a device collection as a dictionary of JSON arrays keyed by section name, serializes it
 * again and hands that string to the handler's save. It then reads the same device ID back through
 * the handler's getters, printing each result as indented JSON. The sample script runs on its own
 * connection, which is disposed before the handler is first called. A solution execution is saved
 * last.
 */
using System;
using System.Collections.Generic;
using System.IO;
using IXVEVO.Vision.Dirctr.DNA.DBHndl;
using IXVEVO.Vision.Models.DNA;
using IXVEVO.Vision.Utils.EnDeCyt;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json;

namespace IXVEVO.Vision.Dirctr.DNA.DBHndl.Example
{
    /// <summary>
    /// This example does a caller's part: it opens DNA.db in the working directory, loads the sample catalogue,
    /// saves a device collection, reads the device back with its solutions and saves a solution execution.
    /// </summary>
    class Program
    {
        static void Main()
        {
            // The verbatim string keeps the backslashes literal; this one ID links the device,
            // attributes, configuration, setting and execution.
            const string deviceID = @"USB\VID_04B8&PID_0005\PRN001";
            DBDataHandler handler = new DBDataHandler();

            using(SqliteConnection connection = new SqliteConnection("Data Source=DNA.db"))
            using(SqliteCommand command = connection.CreateCommand())
            {
                connection.Open();
                // The script is read from the application's output folder, while DNA.db and
                // README.md resolve against the working directory.
                command.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "sample.sql"));
                // The whole script text runs as a single command.
                command.ExecuteNonQuery();
            }

            // the serial number arrives encrypted with the key that README.md carries
            string key = File.ReadAllText("README.md").Split("EncryptionKey:")[1].Trim();
            // Each value is already a JSON array string, so the serialization at the save call
            // nests JSON inside JSON.
            Dictionary<string, string> collection = new Dictionary<string, string>()
            {
                ["Device"] = JsonConvert.SerializeObject(new[] { new DBDevice() { DeviceID = deviceID, DeviceType = "Printer", Name = "Office printer", PNPClass = "Printer", Manufacturer = "Epson", Model = "WF-2930" } }),
                ["Attribute"] = JsonConvert.SerializeObject(new[]
                {
                    new DeviceAttribute() { DeviceID = deviceID, AttributeName = "SerialNumber", DefaultValue = new AesOperation().Encrypt(key, "X5NZ012345") },
                    new DeviceAttribute() { DeviceID = deviceID, AttributeName = "Resolution", DefaultValue = "600dpi" }
                }),
                ["Configuration"] = JsonConvert.SerializeObject(new[] { new DeviceConfiguration() { DeviceID = deviceID, DependentDeviceID = @"USB\ROOT_HUB30\HUB001", ConnectionType = 0, Address = "Port_#0001.Hub_#0001", OrderID = 1 } }),
                ["InstanceSetting"] = JsonConvert.SerializeObject(new[] { new DeviceSetting() { DeviceID = deviceID, DeviceInstanceID = "PRN001-1", TimeStamp = DateTime.Now, SettingName = "Resolution", SettingValue = "1200dpi" } })
            };

            Console.WriteLine("SaveDeviceCollectionToDB: " + handler.SaveDeviceCollectionToDB(JsonConvert.SerializeObject(collection)));
            Print("Device", handler.GetDeviceBasicInfoFromDB(deviceID));
            Print("Attributes", handler.GetDeviceAttributesFromDB(deviceID));
            Print("Configurations", handler.GetDeviceConfigurations(deviceID));
            Print("Solutions", handler.GetAllSolutionForDevice(deviceID));
            Print("Solution actions", handler.GetDeviceSolutionActions(deviceID, 0));

            // The start time is set one minute before the end time, giving the execution a
            // positive duration.
            ExecutionDetail execution = new ExecutionDetail() { SolutionID = 1, DeviceID = deviceID, DeviceInstanceID = "PRN001-1", Commands = "sc stop Spooler; sc start Spooler", SolutionStartTime = DateTime.Now.AddMinutes(-1), SolutionEndTime = DateTime.Now };
            // The single execution is wrapped in an array holding one result, with only its
            // success list filled.
            string executions = JsonConvert.SerializeObject(new[] { new ExecutionResult() { SuccessExecutions = new List<ExecutionDetail>() { execution } } });
            Console.WriteLine("SaveSolutionExecutions: " + handler.SaveSolutionExecutions(executions));
        }

        static void Print(string title, object value)
        {
            // Any value, including null, is serialized with indentation, so a null result prints
            // as "null".
            Console.WriteLine(title + ": " + JsonConvert.SerializeObject(value, Formatting.Indented));
        }
    }
}
