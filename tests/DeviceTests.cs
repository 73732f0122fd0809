/*
 * Runs DBDataHandler against the one DNA.db that DatabaseFixture prepares. Each save gets its data
 * as a JSON array built by Json, and each test checks the result both through the handler's own
 * reads and through raw SQL on the file. Each test uses its own device IDs so that rows left
 * behind by other tests don't collide with it. A test that adds catalogue rows deletes them in a
 * finally block, so later tests still see the loaded catalogue unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXVEVO.Vision.Models.DNA;
using IXVEVO.Vision.Utils.EnDeCyt;
using Newtonsoft.Json;
using Xunit;

namespace IXVEVO.Vision.Dirctr.DNA.DBHndl.Tests
{
    /// <summary>
    /// Puts this class in the collection that DatabaseCollection defines, so it shares that single
    /// fixture instance, and xUnit runs the collection's tests one after another rather than in
    /// parallel.
    /// </summary>
    [Collection("DNA database")]
    public class DeviceTests
    {
        private readonly DatabaseFixture db;
        /// <summary>
        /// xUnit builds a new instance of this class for each test, so each test gets a fresh
        /// handler. The fixture has already been constructed by then, so the working directory is
        /// its folder.
        /// </summary>
        private readonly DBDataHandler handler = new DBDataHandler();
        /// <summary>
        /// Builds and checks encrypted values with the same key that the fixture writes into
        /// README.md.
        /// </summary>
        private readonly AesOperation aes = new AesOperation();

        public DeviceTests(DatabaseFixture fixture)
        {
            db = fixture;
        }

        /// <summary>
        /// Wraps its arguments in a JSON array, because every save expects an array. A single
        /// DBDevice becomes "[{...}]". It is internal static so other test classes can reuse it.
        /// </summary>
        internal static string Json(params object[] items)
        {
            return JsonConvert.SerializeObject(items);
        }

        [Fact]
        public void OpenDatabase_CreatesDnaDbFromSchemaInWorkingDirectory()
        {
            // The file is in the fixture's folder because SQLiteDatabaseProvider resolves the name
            // DNA.db against the working directory that the fixture set.
            Assert.True(File.Exists(Path.Combine(db.Folder, "DNA.db")));
            Assert.Equal(14, db.Execute("Select * From Entities").Count);
        }

        [Fact]
        public void ListCatalogue_ReturnsTheLoadedCatalogue()
        {
            // Assert.Equal on sequences checks order as well as content, so each read must return
            // the catalogue in exactly this order.
            Assert.Equal(new[] { "Printer", "Scanner", "Camera" }, handler.GetAllDeviceTypeFromDB().Select(x => x.TypeName));
            Assert.Equal(new[] { "Hardware", "Setting" }, handler.GetAllAttributeTypeFromDB().Select(x => x.TypeName));
            // Each name is rendered as ID:Name:TypeID. For example, "2:Resolution:2" is
            // AttributeNameID 2 with AttributeTypeID 2. Exactly three names are expected, which is
            // why another test removes the row it adds.
            Assert.Equal(new[] { "1:SerialNumber:1", "2:Resolution:2", "3:ColorMode:2" }, handler.GetAllAttributeNameFromDB().Select(x => x.AttributeNameID + ":" + x.Name + ":" + x.AttributeTypeID));
            Assert.Equal("1:Repair", handler.GetAllSolutionTypeFromDB().Select(x => x.SolutionTypeID + ":" + x.TypeName).Single());
        }

        [Fact]
        public void SaveDeviceInfo_AddsThenUpdates_AndRefusesUnknownDeviceType()
        {
            Assert.True(handler.SaveDeviceInfoToDB(Json(new DBDevice() { DeviceID = "DEV-3", DeviceType = "Printer", Name = "First", Vendor = "Epson" })));
            // The second save keeps DeviceID DEV-3 and uses a lowercase type name, so it exercises
            // the update path and case-insensitive type lookup.
            Assert.True(handler.SaveDeviceInfoToDB(Json(new DBDevice() { DeviceID = "DEV-3", DeviceType = "scanner", Name = "Second" })));

            DBDevice device = handler.GetDeviceBasicInfoFromDB("DEV-3");
            // "scanner" resolved to Scanner with ID 2. Vendor, which only the first save set,
            // reads back null, so the update replaced the columns rather than merging them.
            Assert.Equal(("Second", 2, "Scanner", null), (device.Name, device.DeviceTypeID, device.DeviceType, device.Vendor));
            // A single row proves that the second save updated the first and added nothing.
            Assert.Single(db.Execute("Select * From Devices Where DeviceID = 'DEV-3'"));

            // An unknown type makes the save return false, the message is left in the static
            // ResultItem, and no row is written.
            Assert.False(handler.SaveDeviceInfoToDB(Json(new DBDevice() { DeviceID = "DEV-3X", DeviceType = "Toaster" })));
            Assert.Equal("Can't find device type in database for Toaster", DNADBUtilities.ResultItem.Message);
            Assert.Null(handler.GetDeviceBasicInfoFromDB("DEV-3X"));
        }

        [Fact]
        public void ReadDevice_ListsItsIDAndReadsItsBasicInfo()
        {
            // The ID contains a backslash, which checks that it survives JSON and SQL unchanged.
            DBDevice saved = new DBDevice() { DeviceID = @"USB\CAM-4", DeviceType = "Camera", Name = "Webcam", ClassGuid = "{ca3e7ab9}", PNPClass = "Camera", PNPDeviceID = @"USB\VID_046D", Model = "C920", Manufacturer = "Logitech", Vendor = "Logi" };
            Assert.True(handler.SaveDeviceInfoToDB(Json(saved)));

            Assert.Contains(@"USB\CAM-4", handler.GetAllDeviceIDsFromDB());
            // The save never sent DeviceTypeID. The read fills in 3, Camera's ID, from the type
            // name.
            saved.DeviceTypeID = 3;
            // DBDevice does not override Equals, so both objects are serialized and compared field
            // by field as JSON.
            Assert.Equal(JsonConvert.SerializeObject(saved), JsonConvert.SerializeObject(handler.GetDeviceBasicInfoFromDB(@"USB\CAM-4")));
        }

        [Fact]
        public void SaveDeviceAttributes_SerialNumberReadsBackDecrypted_OtherValuesStoredEncrypted_SecondSaveUpdates()
        {
            Assert.True(handler.SaveDeviceInfoToDB(Json(new DBDevice() { DeviceID = "DEV-5", DeviceType = "Printer" })));
            // Aes.Create picks a random IV, so each Encrypt call gives different text. That is why
            // values are checked by decrypting, never against a fixed cipher.
            string serial = aes.Encrypt(DatabaseFixture.Key, "SN-0005");
            Assert.True(handler.SaveDeviceAttributesToDB(Json(new DeviceAttribute() { DeviceID = "DEV-5", AttributeName = "SerialNumber", DefaultValue = serial }, new DeviceAttribute() { DeviceID = "DEV-5", AttributeName = "Resolution", DefaultValue = "300dpi" })));
            // The lowercase "resolution" matches the existing attribute and updates it, which
            // keeps the count at 2.
            Assert.True(handler.SaveDeviceAttributesToDB(Json(new DeviceAttribute() { DeviceID = "DEV-5", AttributeName = "resolution", DefaultValue = "600dpi" })));

            List<DeviceAttribute> attributes = handler.GetDeviceAttributesFromDB("DEV-5");
            Assert.Equal(2, attributes.Count);
            Assert.Equal("SN-0005", attributes.Single(x => x.AttributeName == "SerialNumber").DefaultValue);
            // The serial number is stored exactly as the caller encrypted it, and the read at 949
            // gives it back decrypted.
            Assert.Equal(serial, db.Execute("Select DefaultValue From DeviceAttributes Where DeviceID = 'DEV-5' And AttributeNameID = 1")[0][0]);
            string resolution = attributes.Single(x => x.AttributeName == "Resolution").DefaultValue;
            // Resolution was sent in plain text, yet it is stored and read back encrypted. Only
            // Decrypt with the key recovers "600dpi".
            Assert.NotEqual("600dpi", resolution);
            Assert.Equal("600dpi", aes.Decrypt(DatabaseFixture.Key, resolution));

            // Adds a name containing a space that shares AttributeTypeID 1 with SerialNumber. The
            // test expects its value to read back decrypted as well.
            db.Execute("Insert Into AttributeNames Values (4, 'Serial Number', 1)");
            try
            {
                Assert.True(handler.SaveDeviceAttributesToDB(Json(new DeviceAttribute() { DeviceID = "DEV-5", AttributeName = "ColorMode" }, new DeviceAttribute() { DeviceID = "DEV-5", AttributeName = "Serial Number", DefaultValue = aes.Encrypt(DatabaseFixture.Key, "SN-5S") })));
                attributes = handler.GetDeviceAttributesFromDB("DEV-5");
                // ColorMode was saved without a DefaultValue, and null stays null rather than
                // being encrypted.
                Assert.Null(attributes.Single(x => x.AttributeName == "ColorMode").DefaultValue);
                Assert.Equal("SN-5S", attributes.Single(x => x.AttributeName == "Serial Number").DefaultValue);
            }
            finally
            {
                // Removing the row keeps the three-name catalogue that ListCatalogue asserts, even
                // when an assertion above fails.
                db.Execute("Delete From AttributeNames Where AttributeNameID = 4");
            }
        }

        [Fact]
        public void SaveDeviceConfigurations_ReadsConfigurationAndConnectionBack()
        {
            Assert.True(handler.SaveDeviceInfoToDB(Json(new DBDevice() { DeviceID = "DEV-6", DeviceType = "Printer" })));
            Assert.True(handler.SaveDeviceConfigurationsToDB(Json(new DeviceConfiguration() { DeviceID = "DEV-6", DependentDeviceID = "HUB-6", ConnectionType = 0, Address = "Port 1", OrderID = 2 })));

            DeviceConfiguration configuration = Assert.Single(handler.GetDeviceConfigurationsFromDB("DEV-6"));
            Assert.Equal(("HUB-6", 0, "Port 1", 2), (configuration.DependentDeviceID, configuration.ConnectionType, configuration.Address, configuration.OrderID));
            // The grouped read holds exactly one group with one configuration, and it has the same
            // DeviceConfigID as the flat read.
            Assert.Equal(configuration.DeviceConfigID, Assert.Single(Assert.Single(handler.GetDeviceConfigurations("DEV-6"))).DeviceConfigID);
        }

        [Fact]
        public void SaveDeviceConfigurations_SecondSaveUpdatesConnectionOfAnyType_AndReadsGroupedByConnectionTypeFromMinusOne()
        {
            Assert.True(handler.SaveDeviceInfoToDB(Json(new DBDevice() { DeviceID = "DEV-6G", DeviceType = "Printer" })));
            Assert.True(handler.SaveDeviceConfigurationsToDB(Json(
                new DeviceConfiguration() { DeviceID = "DEV-6G", DependentDeviceID = "USB-1", ConnectionType = 1, Address = "A1" },
                new DeviceConfiguration() { DeviceID = "DEV-6G", DependentDeviceID = "HUB-0", ConnectionType = 0, Address = "old" },
                new DeviceConfiguration() { DeviceID = "DEV-6G", DependentDeviceID = "NONE", ConnectionType = -1 })));
            // Both entries repeat a DependentDeviceID and ConnectionType from the first save, so
            // they should update Address in place ("old" to "new", "A1" to "A2") rather than add
            // rows.
            Assert.True(handler.SaveDeviceConfigurationsToDB(Json(new DeviceConfiguration() { DeviceID = "DEV-6G", DependentDeviceID = "HUB-0", ConnectionType = 0, Address = "new" },
                new DeviceConfiguration() { DeviceID = "DEV-6G", DependentDeviceID = "USB-1", ConnectionType = 1, Address = "A2" })));

            List<IList<DeviceConfiguration>> groups = handler.GetDeviceConfigurations("DEV-6G");
            // The groups come back ordered by ConnectionType from -1 upward: -1, 0, 1. Because
            // NONE has a null Address, it renders as "NONE:-1:". One configuration per group
            // confirms that nothing was duplicated.
            Assert.Equal(new[] { "NONE:-1:", "HUB-0:0:new", "USB-1:1:A2" }, groups.Select(g => string.Join(",", g.Select(c => c.DependentDeviceID + ":" + c.ConnectionType + ":" + c.Address))));
        }

        [Fact]
        public void SaveInstanceSettings_StoresEachSettingOfOneCallOnce()
        {
            Assert.True(handler.SaveDeviceInfoToDB(Json(new DBDevice() { DeviceID = "DEV-7", DeviceType = "Printer" })));
            // The attributes are saved first because each setting is stored against the
            // DeviceAttributeID of the attribute whose name matches its SettingName.
            Assert.True(handler.SaveDeviceAttributesToDB(Json(new DeviceAttribute() { DeviceID = "DEV-7", AttributeName = "Resolution", DefaultValue = "300dpi" }, new DeviceAttribute() { DeviceID = "DEV-7", AttributeName = "ColorMode", DefaultValue = "Color" })));

            Assert.True(handler.SaveDeviceInstananceSettingsToDB(Json(
                new DeviceSetting() { DeviceID = "DEV-7", DeviceInstanceID = "INST-7", TimeStamp = DateTime.Now, SettingName = "Resolution", SettingValue = "1200dpi" },
                new DeviceSetting() { DeviceID = "DEV-7", DeviceInstanceID = "INST-7", TimeStamp = DateTime.Now, SettingName = "ColorMode", SettingValue = "Gray" })));

            // The query joins each setting back to its attribute name. Ordering by DeviceSettingID
            // shows each setting stored once, in the order sent.
            List<object[]> rows = db.Execute("Select n.AttributeName, s.SettingValue From DeviceSettings s Join DeviceAttributes a On a.DeviceAttributeID = s.DeviceAttributeID Join AttributeNames n On n.AttributeNameID = a.AttributeNameID Where s.DeviceInstanceID = 'INST-7' Order By s.DeviceSettingID");
            Assert.Equal(new[] { "Resolution=1200dpi", "ColorMode=Gray" }, rows.Select(r => r[0] + "=" + r[1]));
        }

        [Fact]
        public void SaveDeviceCollection_SavesDeviceAttributeConfigurationAndInstanceSetting()
        {
            // Maps section names to JSON array strings. Serializing the map again nests each array
            // as a string inside the outer JSON object.
            Dictionary<string, string> collection = new Dictionary<string, string>()
            {
                ["Device"] = Json(new DBDevice() { DeviceID = "DEV-8", DeviceType = "Printer", Name = "Collected" }),
                ["Attribute"] = Json(new DeviceAttribute() { DeviceID = "DEV-8", AttributeName = "Resolution", DefaultValue = "300dpi" }),
                ["Configuration"] = Json(new DeviceConfiguration() { DeviceID = "DEV-8", DependentDeviceID = "HUB-8", ConnectionType = 0 }),
                ["InstanceSetting"] = Json(new DeviceSetting() { DeviceID = "DEV-8", DeviceInstanceID = "INST-8", TimeStamp = DateTime.Now, SettingName = "Resolution", SettingValue = "1200dpi" })
            };

            Assert.True(handler.SaveDeviceCollectionToDB(JsonConvert.SerializeObject(collection)));
            Assert.Equal("Collected", handler.GetDeviceBasicInfoFromDB("DEV-8").Name);
            Assert.Equal("Resolution", Assert.Single(handler.GetDeviceAttributesFromDB("DEV-8")).AttributeName);
            Assert.Equal("HUB-8", Assert.Single(handler.GetDeviceConfigurationsFromDB("DEV-8")).DependentDeviceID);
            Assert.Equal("1200dpi", Assert.Single(db.Execute("Select SettingValue From DeviceSettings Where DeviceInstanceID = 'INST-8'"))[0]);
        }

        [Fact]
        public void SaveDeviceCollection_WithoutDevice_OrWithASectionThatFailsOrThrows_IsRefused()
        {
            string attribute = Json(new DeviceAttribute() { DeviceID = "DEV-8N", AttributeName = "Resolution", DefaultValue = "300dpi" });
            string collection = JsonConvert.SerializeObject(new Dictionary<string, string>() { ["Attribute"] = attribute });

            // With no Device section, the whole collection is refused before any section is saved.
            Assert.False(handler.SaveDeviceCollectionToDB(collection));
            Assert.Equal("Can't save device collection due to missing device data", DBDataHandler.ResultItem.Message);

            collection = JsonConvert.SerializeObject(new Dictionary<string, string>() { ["Device"] = Json(new DBDevice() { DeviceID = "DEV-8N", DeviceType = "Toaster" }), ["Attribute"] = attribute });
            Assert.False(handler.SaveDeviceCollectionToDB(collection));
            // Because the Device section failed on its unknown type, the Attribute section left no
            // row for DEV-8N.
            Assert.Empty(handler.GetDeviceAttributesFromDB("DEV-8N"));

            // The attribute has no DeviceID, so this section fails even though the device itself
            // is valid.
            collection = JsonConvert.SerializeObject(new Dictionary<string, string>() { ["Device"] = Json(new DBDevice() { DeviceID = "DEV-8T", DeviceType = "Printer" }), ["Attribute"] = Json(new DeviceAttribute() { AttributeName = "Resolution" }) });
            Assert.False(handler.SaveDeviceCollectionToDB(collection));
        }

        [Theory]
        [InlineData("")]
        [InlineData("[{\"DeviceID\":")]
        public void EverySave_RefusesEmptyOrInvalidJson(string json)
        {
            // Covers every save, including the solution ones, so that none of them throws on bad
            // input.
            Func<string, bool>[] saves = { handler.SaveDeviceInfoToDB, handler.SaveDeviceAttributesToDB, handler.SaveDeviceConfigurationsToDB, handler.SaveDeviceInstananceSettingsToDB,
                handler.SaveDeviceCollectionToDB, handler.SaveSolutionTransactions, handler.SaveTroubleshootingLogs, handler.SaveSolutionExecutions };

            // Assert.All runs each save and reports every one that returns true, not just the
            // first.
            Assert.All(saves, save => Assert.False(save(json)));
        }
    }
}
