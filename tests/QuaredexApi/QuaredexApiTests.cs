/*
 * Runs the generated REST API client against an in-process server that the constructor starts and
 * seeds, covering create, read, update and delete for each resource area. xUnit builds a new class
 * instance per test, so every test gets a fresh server and client, and Dispose disposes the client
 * before stopping the server. Server.Data holds JSON arrays keyed by resource path.
 * Server.Requests records each request's method, authorization header and body, which the tests
 * inspect to see what was actually sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Rest;
using Newtonsoft.Json.Linq;
using Quaredex.Api.Client;
using Quaredex.Api.Client.Models;
using Stubs;
using Xunit;

namespace Welsaro.Tests.QuaredexApi
{
    public class QuaredexApiTests : IDisposable
    {
        private readonly QuaredexApiServer server = new QuaredexApiServer();
        private readonly QuaredexBaseApi client;

        public QuaredexApiTests()
        {
            server.Start();
            client = new QuaredexBaseApi(server.BaseUri, new TokenCredentials("token"));
            // Seeds three projects: two with Drive in the name and testing type Drive, one of them
            // Archived, plus one Lab project. The device list gets a single model with id 4, which
            // the test devices below refer to.
            server.Data["project"] = JArray.FromObject(new[]
            {
                new ProjectDetailsResponse(1, "Drive test Boston", 2, "Drive", DateTime.UtcNow, DateTime.UtcNow, "Active", 0.5),
                new ProjectDetailsResponse(2, "Lab bench", 1, "Lab", DateTime.UtcNow, DateTime.UtcNow, "Active", 0),
                new ProjectDetailsResponse(3, "Drive test Denver", 1, "Drive", DateTime.UtcNow, DateTime.UtcNow, "Archived", 1)
            });
            server.Data["device"] = JArray.FromObject(new[] { new DeviceModelSummary(4, "Pixel 7") });
        }

        public void Dispose()
        {
            client.Dispose();
            server.Stop();
        }

        [Fact]
        public void SearchFindsProjectsByNameAndDetailsComeById()
        {
            // The search ignores case, so DRIVE matches both drive projects, but archived ones are
            // left out by default and TotalResults is 1. With includeArchived it rises to 2.
            var found = (ProjectFindResponse)client.Project.SearchProjects(new ProjectFindRequest(searchText: "DRIVE"));
            Assert.Equal(1, found.TotalResults);
            Assert.Equal("Drive test Boston", found.Data.Single().Name);
            Assert.Equal(2, ((ProjectFindResponse)client.Project.SearchProjects(new ProjectFindRequest(searchText: "drive", includeArchived: true))).TotalResults);
            // Filtering by testing type alone returns the single Lab project.
            Assert.Equal("Lab bench", ((ProjectFindResponse)client.Project.SearchProjects(new ProjectFindRequest(testingType: "Lab"))).Data.Single().Name);

            var details = (ProjectDetailsResponse)client.Project.GetProjectDetails(2);
            Assert.Equal("Lab bench", details.Name);
            // TokenCredentials sends the token under the Bearer scheme, and Requests[0] is the
            // first search above.
            Assert.Equal("Bearer token", server.Requests[0].Authorization);
            // For an unknown id the client throws HttpOperationException, the Microsoft.Rest
            // exception for a non-success response.
            Assert.Throws<HttpOperationException>(() => client.Project.GetProjectDetails(9));
        }

        [Fact]
        public void TestDevicesAreAddedWithTheirModelUpdatedAndDeleted()
        {
            // Adding a device with model id 4 returns it with its model resolved from the seeded
            // device list, so the model name comes back filled in.
            var added = (ProjectTestDeviceResponse)client.Project.AddTestDevice(1, new ProjectTestDeviceAddRequest("HW-1", 4, new Dictionary<string, string> { { "carrier", "A" } }));
            Assert.Equal("Pixel 7", added.DeviceModel.Name);

            // The update changes the hardware id, which reads back by id, and the project still
            // holds exactly one device.
            client.Project.UpdateTestDevice(1, added.Id, new ProjectTestDeviceUpdateRequest("HW-2", 4, added.Attributes));
            Assert.Equal("HW-2", ((ProjectTestDeviceResponse)client.Project.GetTestDeviceById(1, added.Id)).HardwareId);
            Assert.Single((IList<ProjectTestDeviceResponse>)client.Project.GetTestDevices(1));

            client.Project.DeleteTestDevice(1, added.Id, new ConfirmOption("Delete"));
            Assert.Empty((IList<ProjectTestDeviceResponse>)client.Project.GetTestDevices(1));
            // The ConfirmOption travels as the DELETE request's JSON body under the key option.
            Assert.Equal("Delete", (string)server.Requests.Last(r => r.Method == "DELETE").Body["option"]);
        }

        [Fact]
        public void LabelsAreAddedUpdatedAndDeleted()
        {
            var label = (ProjectDataLabel)client.Project.AddLabel(2, new ProjectDataLabelAddRequest("Carrier", new[] { "A", "B" }, "list"));
            // The update replaces the value list: reading back gives 3 values, not the 5 that
            // appending A, B, C to A, B would give.
            client.Project.UpdateLabel(2, label.Id.Value, new ProjectDataLabelUpdateRequest(new[] { "A", "B", "C" }));
            Assert.Equal(3, ((ProjectDataLabel)client.Project.GetLabelById(2, label.Id.Value)).Values.Count);

            // DeleteLabel returns the server's text result, Deleted, and the label list is then
            // empty.
            Assert.Equal("Deleted", client.Project.DeleteLabel(2, label.Id.Value, new ConfirmOption("Delete")));
            Assert.Empty((IList<ProjectDataLabel>)client.Project.GetLabels(2));
        }

        [Fact]
        public void TestsAndTheirScenariosAreKeptPerProject()
        {
            // Adds a VQ test to project 1 and renames it, then checks both the list and the
            // single-test read.
            var test = (TestSummaryResponse)client.Project.AddTest(1, new TestAddRequest("Uplink", 7, testType: "VQ"));
            client.Project.UpdateTest(1, test.Id, new TestUpdateRequest("Uplink 2"));
            Assert.Equal(new[] { "Uplink 2" }, client.Project.GetTests(1).Select(t => t.Name));
            Assert.Equal("VQ", ((TestSummaryResponse)client.Project.GetTest(1, test.Id)).Type);

            // Scenario calls return raw JObject and JArray values, so the id and fields are read
            // by their JSON names.
            var scenario = (JObject)client.Project.AddScenario(1, test.Id, new ScenarioAddRequest(new Dictionary<string, string> { { "Carrier", "A" } }, "20"));
            // Changes the completion parameter from 20 to 40, so the one stored scenario must show
            // 40.
            client.Project.UpdateScenario(1, test.Id, (int)scenario["id"], new ScenarioUpdateRequest(2, "40"));
            Assert.Equal("40", (string)((JArray)client.Project.GetScenarios(1, test.Id)).Single()["completionParameters"]);

            client.Project.DeleteScenario(1, test.Id, (int)scenario["id"], new ConfirmOption("Delete"));
            // The scenario is deleted before its test. The test deletion then returns Deleted and
            // leaves project 1 with no tests.
            Assert.Equal("Deleted", client.Project.DeleteTest(1, test.Id, new ConfirmOption("Delete")));
            Assert.Empty(client.Project.GetTests(1));
        }

        [Fact]
        public void DeviceModelsAreAddedFoundUpdatedAndDeleted()
        {
            // The attribute list is seeded here and not in the constructor, since only this test
            // reads it.
            server.Data["device/attributes"] = JArray.FromObject(new[] { new DeviceAttributeList("os", new[] { "Android", "iOS" }, "list", true) });
            Assert.Equal("os", client.Device.GetAvailableDeviceAttributes().Single().AttributeName);

            var model = (DeviceModelSummary)client.Device.AddDeviceModel(new DeviceModelAddRequest("iPhone 15", new Dictionary<string, string> { { "os", "iOS" } }));
            // Find matches iphone regardless of case and returns a JObject whose data array holds
            // the new model's id.
            var found = (JObject)client.Device.Find(new DeviceModelFindRequest(searchText: "iphone"));
            Assert.Equal(model.Id, (int)found["data"].Single()["id"]);

            client.Device.UpdateDeviceModel(model.Id, new DeviceUpdateRequest("iPhone 15 Pro"));
            Assert.Equal("iPhone 15 Pro", ((DeviceModelSummary)client.Device.GetDeviceModel(model.Id)).Name);
            client.Device.DeleteDeviceModel(model.Id);
            // With the new model deleted, an unfiltered Find counts only the model seeded by the
            // constructor, so totalResults is 1.
            Assert.Equal(1, (int)((JObject)client.Device.Find(new DeviceModelFindRequest()))["totalResults"]);
        }

        [Fact]
        public void UserDirectoryKeepsAccountsAndLooksUpAdUsers()
        {
            server.Data["userdirectory"] = new JArray();
            server.Data["userdirectory/productroles"] = JArray.FromObject(new[] { new ProductRoleSummary("Quaredex", new[] { "Admin" }) });
            server.Data["aduser"] = JArray.FromObject(new[] { new User(userPrincipalName: "ann@example.test", displayName: "Ann", assignedLicenses: new[] { new AssignedLicense(skuId: "sku-1") }) });
            Assert.Equal("Quaredex", client.UserDirectory.GetProductRoles().Single().Product);

            // The second argument, 3, is the organization id, which comes back as OrgId.
            var account = (AccountIdentity)client.UserDirectory.AddUserAccount(new UserAccountAddRequest("Ann Lee", "ann@example.test", new int?[] { 1 }), 3);
            Assert.Equal(3, account.OrgId);
            client.UserDirectory.UpdateUserAccount(account.AccountId.Value, new UserAccountUpdateRequest("Ann B. Lee", "ann@example.test"));
            Assert.Equal("Ann B. Lee", ((AccountIdentity)client.UserDirectory.GetUser(account.AccountId.Value)).RealName);
            // The report username is the email's local part. The other generated username keeps
            // that part under another domain, and that name finds the account again.
            Assert.Equal("ann", client.UserDirectory.CreateReportUsername(account.AccountId.Value));
            Assert.Equal("ann@quaredex.test", client.UserDirectory.CreateAzureUsername(account.AccountId.Value));
            Assert.Equal("ann", ((AccountIdentity)client.UserDirectory.GetUserQuaredexInfo("ann@quaredex.test")).ReportUsername);

            // With no current password, the first save returns true. A second save with a wrong
            // current password returns a ServerValidationError naming Password instead of
            // throwing.
            Assert.Equal(true, client.UserDirectory.SavePassword(account.AccountId.Value, new UserProfileChangePassword(null, "first")));
            var refused = (ServerValidationError)client.UserDirectory.SavePassword(account.AccountId.Value, new UserProfileChangePassword("wrong", "second"));
            Assert.Equal("Password", refused.ValidationError);

            client.UserDirectory.DeleteUserAccount(account.AccountId.Value, new ConfirmOption("Delete"));
            // After deletion GetAll is an empty JSON array. The AD user lookup is separate from
            // the account and still returns its license.
            Assert.Empty((JArray)client.UserDirectory.GetAll());
            Assert.Equal("sku-1", client.GetADUser("ann@example.test").AssignedLicenses.Single().SkuId);
        }

        [Fact]
        public void AnInvalidBodyIsRefusedBeforeAnyRequest()
        {
            // A null required field, the hardware id here or the project request's second argument
            // below, is caught by client-side validation, which throws ValidationException before
            // sending, so the server records no request.
            Assert.Throws<ValidationException>(() => client.Project.AddTestDevice(1, new ProjectTestDeviceAddRequest(null, 4, new Dictionary<string, string>())));
            Assert.Throws<ValidationException>(() => client.Project.AddProject(new ProjectCreateRequest("Night drive", null)));
            Assert.Empty(server.Requests);
        }
    }
}
