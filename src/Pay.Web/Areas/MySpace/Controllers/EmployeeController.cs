/*
 * Shows the employee whose id is held in session in the MySpace area. EmployeeDetails reads EmpID
 * from session, then makes twelve sequential GETs on one client: eight lookup lists by tag, three
 * settings calls and finally the employee details, each body deserialized with Json.NET. The
 * employee and the eight lookup lists are copied into an EmployeeViewModel for the view.
 */
using Newtonsoft.Json;
using PAY.Web.Controllers.Base;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Mvc;
using PAY.Common.Entities;
using PAY.Web.Models;
using System;
using System.Web.Routing;

namespace PAY.Web.Areas.MySpace.Controllers
{
    /// <summary>
    /// Neither action has a Route attribute, so both are reached through conventional area routing
    /// rather than through the myspace/Employee prefix.
    /// </summary>
    [RouteArea("myspace")]
    [RoutePrefix("Employee")]
    public class EmployeeController : BaseController
    {
        // GET: MySpace/Employee
        public ActionResult Index()
        {
            return View();
        }

        public async Task<ActionResult> EmployeeDetails()
        {
            // Requires EmpID in session; when it is absent, ToString on null throws before any
            // backend call is made.
            string empID = Session["EmpID"].ToString();

            // These defaults are overwritten by each deserialization, so a backend body of JSON
            // null leaves the matching field null rather than an empty list.
            EmployeeViewModel model = new EmployeeViewModel();
            Employee employee = new Employee();
            List<Lookup> terms = new List<Lookup>();
            List<Lookup> shift = new List<Lookup>();
            List<Lookup> empType = new List<Lookup>();
            List<Lookup> empStatus = new List<Lookup>();
            List<Lookup> department = new List<Lookup>();
            List<Lookup> position = new List<Lookup>();
            List<Lookup> mStatus = new List<Lookup>();
            List<Setting> leaveSettings = new List<Setting>();
            List<Setting> employeeIdSettings = new List<Setting>();
            List<Lookup> location = new List<Lookup>();
            Setting setting = new Setting();

            // All requests share this client and run one after another, each awaited before the
            // next starts, so the page waits for the sum of twelve round trips; the client is
            // disposed once the employee record has been read.
            using (var client = httpClient())
            {
                HttpResponseMessage response = await client.GetAsync("api/Lookup/GetLookupListByTagName/Terms");

                string lookup = response.Content.ReadAsStringAsync().Result;
                terms = JsonConvert.DeserializeObject<List<Lookup>>(lookup);


                // The Tenure tag supplies the list that is later assigned to EmploymentTypeList.
                HttpResponseMessage empTypeResponse = await client.GetAsync("api/Lookup/GetLookupListByTagName/Tenure");

                string empTypelookup = empTypeResponse.Content.ReadAsStringAsync().Result;
                empType = JsonConvert.DeserializeObject<List<Lookup>>(empTypelookup);



                HttpResponseMessage shiftResponse = await client.GetAsync("api/Lookup/GetLookupListByTagName/Shift");

                string shiftlookup = shiftResponse.Content.ReadAsStringAsync().Result;
                shift = JsonConvert.DeserializeObject<List<Lookup>>(shiftlookup);


                HttpResponseMessage statusResponse = await client.GetAsync("api/Lookup/GetLookupListByTagName/Status");

                string statuslookup = statusResponse.Content.ReadAsStringAsync().Result;
                empStatus = JsonConvert.DeserializeObject<List<Lookup>>(statuslookup);


                HttpResponseMessage deptResponse = await client.GetAsync("api/Lookup/GetLookupListByTagName/Department");

                string deptlookup = deptResponse.Content.ReadAsStringAsync().Result;
                department = JsonConvert.DeserializeObject<List<Lookup>>(deptlookup);


                HttpResponseMessage positionResponse = await client.GetAsync("api/Lookup/GetLookupListByTagName/Position");

                string positionlookup = positionResponse.Content.ReadAsStringAsync().Result;
                position = JsonConvert.DeserializeObject<List<Lookup>>(positionlookup);


                // MStatus entries become MaritalStatusList.
                HttpResponseMessage mrResponse = await client.GetAsync("api/Lookup/GetLookupListByTagName/MStatus");

                string martiallookup = mrResponse.Content.ReadAsStringAsync().Result;
                mStatus = JsonConvert.DeserializeObject<List<Lookup>>(martiallookup);



                // The two settings calls by tag return lists, while the PicturePath call by name
                // returns a single Setting object, which is why the deserialization targets
                // differ.
                HttpResponseMessage leaveSettingResponse = await client.GetAsync("api/Setting/GetSettingListByTag/Leaves");

                string leaveSettingResult = leaveSettingResponse.Content.ReadAsStringAsync().Result;
                leaveSettings = JsonConvert.DeserializeObject<List<Setting>>(leaveSettingResult);



                HttpResponseMessage employeeIdResponse = await client.GetAsync("api/Setting/GetSettingListByTag/EmployeeId");

                string employeeIdResult = employeeIdResponse.Content.ReadAsStringAsync().Result;
                employeeIdSettings = JsonConvert.DeserializeObject<List<Setting>>(employeeIdResult);

                HttpResponseMessage profileResponse = await client.GetAsync("api/Setting/GetSettingByName/PicturePath");

                string profileResult = profileResponse.Content.ReadAsStringAsync().Result;
                setting = JsonConvert.DeserializeObject<Setting>(profileResult);




                HttpResponseMessage locationResponse = await client.GetAsync("api/Lookup/GetLookupListByTagName/Location");

                string locationlookup = locationResponse.Content.ReadAsStringAsync().Result;
                location = JsonConvert.DeserializeObject<List<Lookup>>(locationlookup);

                // The empID taken from session is appended unescaped as the last path segment.
                HttpResponseMessage empResponse = await client.GetAsync("api/Employee/GetEmployeeDetails/"+ empID);

                string empResult = empResponse.Content.ReadAsStringAsync().Result;
                employee = JsonConvert.DeserializeObject<Employee>(empResult);

            }
            // Each list goes to the model property for its content, so changing a lookup tag above
            // changes the options the view offers for that field.
            model.EmployeeDetail = employee;
            model.EmploymentTypeList = empType;
            model.TermsList = terms;
            model.StatusList = empStatus;
            model.ShiftList = shift;
            model.DepartmentList = department;
            model.PositionList = position;
            model.MaritalStatusList = mStatus;
            model.LocationList = location;
              
            return View(model);
        }


    }
}
