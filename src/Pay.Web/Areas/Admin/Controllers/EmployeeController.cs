/*
 * Admin-area pages and JSON endpoints for employees, each filled by calling a backend web API
 * through the client that `httpClient()` returns. Every action creates and disposes its own
 * client, reads each response body as a string and deserializes it with Json.NET. List endpoints
 * return an object with `Result`, `Records` and `TotalRecordCount`. `EmployeeDetails` builds one
 * view model for both new and existing employees. `SaveEmployeeDetails` and `SaveBenefit` post the
 * form data back and then redirect to `EmployeeDetails` for the same employee.
 * `SaveEmployeeDetails` first stores any uploaded picture under the folder named by the
 * `PicturePath` setting.
 */
using Newtonsoft.Json;
using PAY.Common.Entities;
using PAY.Common.Model;
using PAY.Web.Controllers.Base;
using PAY.Web.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;

namespace PAY.Web.Areas.Admin.Controllers
{
    /// <summary>
    /// Attribute routes here sit under the Admin area with the `Employee` prefix; actions without a
    /// `Route` attribute are reached through conventional routing.
    /// </summary>
    [RouteArea("Admin")]
    [RoutePrefix("Employee")]
    public class EmployeeController : BaseController
    {
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// Makes two backend calls: one for the requested page and one for the full filtered list,
        /// which is used only for its count. When no filter is given, the literal `none` is sent
        /// for both filter segments. For example, a start index of 20, a page size of 10 and no
        /// sorting give `.../none/none/10/20/`.
        /// </summary>
        [Route("GetEmployeeList")]
        public async Task<JsonResult> GetEmployeeList(string filterValue = "none", string field = "none", int jtStartIndex = 0, int jtPageSize = 0, string jtSorting = null)
        {
            List<Employee> employee = new List<Employee>();
            int totalEmpCount = 0;

            using (var httpClient = this.httpClient())
            {
                 // Values are escaped into their path segments; a null jtSorting leaves a trailing
                 // "/" with an empty segment.
                 var response = await httpClient.GetAsync("api/Employee/GetEmployeeListByPage/" + Uri.EscapeDataString(filterValue ?? "") + "/" + Uri.EscapeDataString(field ?? "") + "/" + jtPageSize.ToString() + "/" + jtStartIndex.ToString() + "/" + Uri.EscapeDataString(jtSorting ?? ""));
                // The status code is not inspected, so an error body that is not a JSON list makes
                // the deserialization below throw.
                var employeeData = response.Content.ReadAsStringAsync().Result;
                employee = JsonConvert.DeserializeObject<List<Employee>>(employeeData);

                // The total counts the whole list for the same filter (page size 0 returns every
                // row), so the pager's page count matches the filtered list.
                response = await httpClient.GetAsync("api/Employee/GetEmployeeListByPage/" + Uri.EscapeDataString(filterValue ?? "") + "/" + Uri.EscapeDataString(field ?? "") + "/0/0/");
                employeeData = response.Content.ReadAsStringAsync().Result;
                totalEmpCount = JsonConvert.DeserializeObject<List<Employee>>(employeeData).Count;
            }

            // `TotalRecordCount` comes from the second call, not from `employee.Count`, which is
            // at most one page.
            return Json(new { Result = "OK", Records = employee, TotalRecordCount = totalEmpCount });
        }

        /// <summary>
        /// A null `empID` builds a blank employee with defaults (mode `New`); any other value loads
        /// that employee (mode `Edit`).
        /// </summary>
        public async Task<ActionResult> EmployeeDetails( string empID)
        {
            EmployeeViewModel model = new EmployeeViewModel();
            Employee emp = new Employee();
            var terms = new List<Lookup>();
            var shift = new List<Lookup>();
            var empType = new List<Lookup>();
            var empStatus = new List<Lookup>();
            var department = new List<Lookup>();
            var position = new List<Lookup>();
            var mStatus = new List<Lookup>();
            var leaves = new List<Setting>();
            var employeeId = new List<Common.Entities.Setting>();
            var location = new List<Lookup>();
            var approverList = new List<Employee>();
            var accountList = new List<PayrollAccount>();
            EmployeeBenefitModel empBenefit = new EmployeeBenefitModel();
            Setting setting = new Setting();
            string idPrefix = "";
            // The lookup and setting lists are fetched one after another on one client before the
            // employee itself, so a failure in any call stops the whole page.
            using (var httpClient = this.httpClient())
            {
                var responseValList = await httpClient.GetAsync("api/Lookup/GetLookupListByTagName/Terms");
                var ValListData = responseValList.Content.ReadAsStringAsync().Result;
                terms = JsonConvert.DeserializeObject<List<Lookup>>
                     (ValListData);
                responseValList = await httpClient.GetAsync("api/Lookup/GetLookupListByTagName/Tenure");
                ValListData = responseValList.Content.ReadAsStringAsync().Result;
                empType = JsonConvert.DeserializeObject<List<Lookup>>
                     (ValListData);

                responseValList = await httpClient.GetAsync("api/Lookup/GetLookupListByTagName/Shift");
                ValListData = responseValList.Content.ReadAsStringAsync().Result;
                shift = JsonConvert.DeserializeObject<List<Lookup>>
                     (ValListData);


                responseValList = await httpClient.GetAsync("api/Lookup/GetLookupListByTagName/Status");
                ValListData = responseValList.Content.ReadAsStringAsync().Result;
                empStatus = JsonConvert.DeserializeObject<List<Lookup>>
                     (ValListData);

                responseValList = await httpClient.GetAsync("api/Lookup/GetLookupListByTagName/Department");
                ValListData = responseValList.Content.ReadAsStringAsync().Result;
                department = JsonConvert.DeserializeObject<List<Lookup>>
                     (ValListData);

                responseValList = await httpClient.GetAsync("api/Lookup/GetLookupListByTagName/Position");
                ValListData = responseValList.Content.ReadAsStringAsync().Result;
                position = JsonConvert.DeserializeObject<List<Lookup>>
                     (ValListData);

                responseValList = await httpClient.GetAsync("api/Lookup/GetLookupListByTagName/MStatus");
                ValListData = responseValList.Content.ReadAsStringAsync().Result;
                mStatus = JsonConvert.DeserializeObject<List<Lookup>>
                     (ValListData);

                responseValList = await httpClient.GetAsync("api/Setting/GetSettingListByTag/Leaves");
                ValListData = responseValList.Content.ReadAsStringAsync().Result;
                leaves = JsonConvert.DeserializeObject<List<Setting>>
                     (ValListData);

                responseValList = await httpClient.GetAsync("api/Setting/GetSettingListByTag/EmployeeId");
                ValListData = responseValList.Content.ReadAsStringAsync().Result;
                employeeId = JsonConvert.DeserializeObject<List<Common.Entities.Setting>>
                     (ValListData);

                // This is the same `PicturePath` setting that `SaveEmployeeDetails` uses as its
                // upload folder.
                responseValList = await httpClient.GetAsync("api/Setting/GetSettingByName/PicturePath");
                ValListData = responseValList.Content.ReadAsStringAsync().Result;
                setting = JsonConvert.DeserializeObject<Setting>
                     (ValListData);

                responseValList = await httpClient.GetAsync("api/Lookup/GetLookupListByTagName/Location");
                ValListData = responseValList.Content.ReadAsStringAsync().Result;
                location = JsonConvert.DeserializeObject<List<Lookup>>
                     (ValListData);

                // `gracePeriod` is only used to seed a new employee below.
                responseValList = await httpClient.GetAsync("api/Setting/GetSettingByName/GracePeriod");
                ValListData = responseValList.Content.ReadAsStringAsync().Result;
                Setting gracePeriod = JsonConvert.DeserializeObject<Setting>
                     (ValListData);

                responseValList = await httpClient.GetAsync("api/Employee/GetApproverList");
                ValListData = responseValList.Content.ReadAsStringAsync().Result;
                approverList = JsonConvert.DeserializeObject<List<Employee>>
                     (ValListData);

                responseValList = await httpClient.GetAsync("api/PayrollAccount/GetBenefitAccountList");
                ValListData = responseValList.Content.ReadAsStringAsync().Result;
                accountList = JsonConvert.DeserializeObject<List<PayrollAccount>>
                     (ValListData);

                // This must run before the `New` branch, which reuses `setting` for the leave
                // lookups and overwrites it.
                model.PicturePath = setting.Value;

                // An empty string is not null, so it takes the `Edit` path and requests
                // `GetEmployeeDetails/` with an empty segment.
                if(empID != null) { 
                    //Get user Data
                    var response = await httpClient.GetAsync("api/Employee/GetEmployeeDetails/" + empID);
                    ValListData = response.Content.ReadAsStringAsync().Result;
                    emp = JsonConvert.DeserializeObject<Employee>
                         (ValListData);
                    model.EditMode = "Edit";
                }
                else
                {
                    //Default leaves
                    setting = leaves.Where(a => a.Name == "VL").FirstOrDefault();
                    emp.VL = Convert.ToInt32(setting.Value);
                    setting = leaves.Where(a => a.Name == "SL").FirstOrDefault();
                    emp.SL = Convert.ToInt32(setting.Value);
                    setting = leaves.Where(a => a.Name == "PL").FirstOrDefault();
                    emp.PL = Convert.ToInt32(setting.Value);
                    setting = leaves.Where(a => a.Name == "ML").FirstOrDefault();
                    emp.ML = Convert.ToInt32(setting.Value);
                    setting = leaves.Where(a => a.Name == "SPL").FirstOrDefault();
                    emp.SPL = Convert.ToInt32(setting.Value);
                    setting = leaves.Where(a => a.Name == "BL").FirstOrDefault();
                    emp.BRL = Convert.ToInt32(setting.Value);
                    setting = leaves.Where(a => a.Name == "SIL").FirstOrDefault();
                    emp.SIL = Convert.ToInt32(setting.Value);
                    // `Offset` starts at 0, and `Restday` is stored as the comma-separated text
                    // shown.
                    emp.Offset = 0;
                    emp.Restday = "6,7";

                    //Default employee Id
                    setting = employeeId.Where(a => a.Name == "DefaultLocation").FirstOrDefault();
                    idPrefix = setting.Value.ToString();
                    // The new ID is the current date as two-digit month, day and year, always six
                    // digits. Two employees started on the same day therefore get the same
                    // starting value.
                    emp.EmpID = DateTime.Today.ToString("MMddyy");

                    emp.GracePeriod = Convert.ToInt32(gracePeriod.Value);
                    model.EditMode = "New";
                }

                // The blank benefit carries the employee's ID so that a benefit form posted to
                // `SaveBenefit` targets this employee. In `New` mode this is the date-based ID.
                empBenefit.EmpID = emp.EmpID;
                empBenefit.IsMandatory = false;
                empBenefit.Amount = 0;
            }

            model.EmployeeDetail = emp;
            model.EmploymentTypeList = empType;
            model.TermsList = terms;
            model.StatusList = empStatus;
            model.ShiftList = shift;
            model.DepartmentList = department;
            model.PositionList = position;
            model.MaritalStatusList = mStatus;
            model.LocationList = location;
            model.ApproverList = approverList;
            model.IdPrefix = idPrefix;
            model.BenefitList = accountList;
            model.EmpBenefit = empBenefit;

            return View(model);
        }

        /// <summary>
        /// The picture, if there is one, is written to disk before the employee is posted, so a
        /// failed save can leave a new file with no matching database change.
        /// </summary>
        [Route("SaveEmployeeDetails")]
        [HttpPost]
        public async Task<ActionResult> SaveEmployeeDetails(EmployeeViewModel model, HttpPostedFileBase file)
        {
            string path = "";
            bool result = false;
            bool updateImage = false;
            // The ID is captured up front for the redirect back to `EmployeeDetails`, which then
            // opens in `Edit` mode.
            string empId = model.EmployeeDetail.EmpID;

            // Without a file, `updateImage` stays false and `PicturePath` is sent as it came from
            // the form.
            if (file != null)
            {
                string my_root_folder;
                // A separate short-lived client reads the folder setting; the main client is
                // opened only for the save.
                using (var settingClient = this.httpClient())
                {
                    var settingResponse = await settingClient.GetAsync("api/Setting/GetSettingByName/PicturePath");
                    var settingData = settingResponse.Content.ReadAsStringAsync().Result;
                    my_root_folder = JsonConvert.DeserializeObject<Setting>(settingData).Value;
                }
                // Takes the extension including the dot, e.g. "photo.jpg" gives ".jpg", and "" for
                // a name with no dot; only picture types are saved into the web folder.
                int size = file.FileName.Length - file.FileName.LastIndexOf(".");
                string file_ext = file.FileName.LastIndexOf(".") < 0 ? "" : file.FileName.Substring(file.FileName.LastIndexOf("."), size);
                if (!new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp" }.Contains(file_ext.ToLowerInvariant()))
                {
                    return new HttpStatusCodeResult(400);
                }
                // The virtual folder is mapped to a full disk path with trailing separators
                // removed, so it can be compared with the directory of the target file.
                string rootPath = System.IO.Path.GetFullPath(Server.MapPath(my_root_folder))
                    .TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
                // The file is named after `EmpID`, so a new upload with the same extension
                // replaces the earlier one, while one with a different extension leaves the old
                // file in place.
                path = System.IO.Path.GetFullPath(System.IO.Path.Combine(rootPath, model.EmployeeDetail.EmpID + file_ext));

                string targetFolder = System.IO.Path.GetDirectoryName(path);
                // The file must land directly in the root folder. An `EmpID` containing separators
                // or `..` that resolves into a subfolder or elsewhere is rejected with 400, before
                // anything is deleted or written.
                if (targetFolder == null || !string.Equals(targetFolder.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar), rootPath, StringComparison.OrdinalIgnoreCase))
                {
                    return new HttpStatusCodeResult(400);
                }

                // An existing file at the same path is deleted before the new one is saved.
                if (System.IO.File.Exists(path))
                {
                    System.IO.File.Delete(path);
                }

                file.SaveAs(path);

                // The folder setting and the file name are joined by plain concatenation, so the
                // stored path has a separator between them only if the setting ends with one.
                model.EmployeeDetail.PicturePath = my_root_folder + model.EmployeeDetail.EmpID + file_ext;
                updateImage = true;
            }

            // `EditMode` from the posted model picks insert or update on the backend.
            using (var httpClient = this.httpClient())
            {
                var jsonString = JsonConvert.SerializeObject(model.EmployeeDetail);
                var content = new StringContent(jsonString, Encoding.UTF8, "application/json");
                // updateImage tells the backend whether PicturePath changed; a false result is
                // answered with an error instead of the redirect.
                var responseValList = await httpClient.PostAsync("api/Employee/SaveEmployeeDetails/" + model.EditMode +"/" +updateImage.ToString(), content);
                 result = Convert.ToBoolean(responseValList.Content.ReadAsStringAsync().Result);
            }
            if (!result)
            {
                return new HttpStatusCodeResult(500);
            }
            // The redirect carries the posted `EmpID` as `empID`.
            return RedirectToAction("EmployeeDetails", "Employee" , new { empID = empId} );
        }

        /// <summary>
        /// Only the backend list is returned. `TotalRecordCount` is always sent as 0, because
        /// `totalEmpCount` is never assigned.
        /// </summary>
        [Route("LoadEmployeeBenefits/{empId}")]
        public async Task<JsonResult> LoadEmployeeBenefits(string empId)
        {
            List<EmployeeBenefitModel> account = new List<EmployeeBenefitModel>();
            int totalEmpCount = 0;

            using (var httpClient = this.httpClient())
            {
                var response = await httpClient.GetAsync("api/Employee/GetEmployeeBenefitList/" + empId);
                var employeeData = response.Content.ReadAsStringAsync().Result;
                account = JsonConvert.DeserializeObject<List<EmployeeBenefitModel>>(employeeData);
            }

            return Json(new { Result = "OK", Records = account, TotalRecordCount = totalEmpCount });
        }

        /// <summary>
        /// Posts only `model.EmpBenefit`. On success it redirects to that benefit's employee, and
        /// any result other than true gives 500.
        /// </summary>
        public async Task<ActionResult> SaveBenefit(EmployeeViewModel model)
        {
            EmployeeBenefitModel benefit = model.EmpBenefit;
            bool result = false;
            using (var httpClient = this.httpClient())
            {
                var jsonString = JsonConvert.SerializeObject(benefit);
                var content = new StringContent(jsonString, Encoding.UTF8, "application/json");
                var responseValList = await httpClient.PostAsync("api/Employee/SaveEmployeeBenefit/", content);
                 result = Convert.ToBoolean(responseValList.Content.ReadAsStringAsync().Result);
            }
            if (!result)
            {
                return new HttpStatusCodeResult(500);
            }
            return RedirectToAction("EmployeeDetails", "Employee", new { empID = benefit.EmpID });
        }

        /// <summary>
        /// `Session["PeriodId"]` must already be set, or `ToString()` throws. The name passed in
        /// from the route gets a `.` appended.
        /// </summary>
        [Route("TimeEntry/{empId}/{empName}")]
        public ActionResult TimeEntry(string empId, string empName)
        {
            EmployeeViewModel model = new EmployeeViewModel();
            Employee emp = new Employee()
            {
                EmpID = empId,
                PeriodId = Session["PeriodId"].ToString(),
                FullName = empName + "."
            };
            
            model.EmployeeDetail = emp;
            return View(model);
        }

        /// <summary>
        /// Time cards for one employee and period; as in `LoadEmployeeBenefits`, `TotalRecordCount`
        /// stays 0.
        /// </summary>
        [Route("GetTimeEntry/{empId}/{periodId}")]
        public async Task<JsonResult> GetTimeEntry(string empId ,string periodId)
        {
            List<TimeCard> timeCards = new List<TimeCard>();
            int totalEmpCount = 0;

            using (var httpClient = this.httpClient())
            {
                var response = await httpClient.GetAsync("api/TimeEntry/GetMyTimeCard/" + empId + "/" + periodId);
                var employeeData = response.Content.ReadAsStringAsync().Result;
                timeCards = JsonConvert.DeserializeObject<List<TimeCard>>(employeeData);
            }

            // Times are formatted as 12-hour clock values with an AM/PM designator, for example
            // 13:05 gives `01:05 PM`. A missing time shows a row of dashes, so the view always
            // gets text for both columns.
            foreach (var item in timeCards)
            {
                if (item.TimeIn != null)
                {
                    item.TimeInString = ((DateTime)item.TimeIn).ToString("hh:mm tt");
                }
                else
                {
                    item.TimeInString = "-------------";
                }
                if (item.TimeOut != null)
                {
                    item.TimeOutString = ((DateTime)item.TimeOut).ToString("hh:mm tt");
                }
                else
                {
                    item.TimeOutString = "-------------";
                }
            }

            return Json(new { Result = "OK", Records = timeCards, TotalRecordCount = totalEmpCount });
        }

        /// <summary>
        /// Returns the backend's summary object as is; `payrollPeriod` and `empId` are inserted
        /// into the path unescaped.
        /// </summary>
        [Route("GetTimeSummaryPerEmployeeId")]
        public async Task<JsonResult> GetTimeSummaryPerEmployeeId(string payrollPeriod, string empId)
        {
            TimeSummary timeSummary = new TimeSummary();
            using (var httpClient = this.httpClient())
            {
                var response = await httpClient.GetAsync("api/TimeEntry/GetTimeSummaryPerEmployeeId/" + payrollPeriod + "/" + empId);
                var employeeData = response.Content.ReadAsStringAsync().Result;
                timeSummary = JsonConvert.DeserializeObject<TimeSummary>(employeeData);
            }

            return Json (timeSummary);
        }

        /// <summary>
        /// The POST is sent with no body; both IDs travel in the path unescaped.
        /// </summary>
        public async Task<JsonResult> ComputeHrsPerEmployeeId(string periodId, string employeeId)
        {
            bool response;
            using (var httpClient = this.httpClient())
            {
                // The client receives the backend's result as "true" or "false"; a non-boolean
                // body throws.
                var responseData = await httpClient.PostAsync("api/TimeEntry/ComputeHrsPerEmployeeId/" + periodId + "/" + employeeId, null);
                response = Convert.ToBoolean(responseData.Content.ReadAsStringAsync().Result);
            }

            // The result is returned as the JSON string `"true"` or `"false"`, not as a JSON
            // boolean.
            return Json(response ? "true" : "false");
        }
        public ActionResult Payslip()
        {

            return View();
        }
    }
}
