/*
 * Handles payroll adjustments for the current payroll period. PayAdjustment loads employee and
 * payroll account lists from the backend to build the entry form. SaveAdjustment posts a bound
 * adjustment and sends the browser back to that form, and GetPayAdjustmentList returns the
 * period's adjustments as JSON. The list and save actions both read the period id from
 * Session["PeriodId"], which SetPeriod in PayrollPeriodController writes, so a period must be set
 * before either is called.
 */
using Newtonsoft.Json;
using PAY.Common.Entities;
using PAY.Web.Models;
using System.Collections.Generic;
using System;
using PAY.Web.Controllers.Base;
using System.Web.Mvc;
using System.Net.Http;
using System.Threading.Tasks;
using System.Text;

namespace PAY.Web.Areas.Admin.Controllers
{
    [RouteArea("admin")]
    [RoutePrefix("PayrollAdjustment")]
    public class PayrollAdjustmentController : BaseController
    {
        /// <summary>
        /// Builds the adjustment form with employee and payroll account lists and an empty
        /// adjustment to bind, for the employee EID when given.
        /// </summary>
        public async Task<ActionResult> PayAdjustment(string EID)
        {
            PayAdjustmentViewModel model = new PayAdjustmentViewModel();
            List<Employee> empList = new List<Employee>();
            List<PayrollAccount> PayAccountList = new List<PayrollAccount>();
            using (var client = httpClient())
            {
                HttpResponseMessage response = await client.GetAsync("api/Employee/GetEmployeeList");
                string data = response.Content.ReadAsStringAsync().Result;
                empList = JsonConvert.DeserializeObject<List<Employee>>(data);


                HttpResponseMessage accounts = await client.GetAsync("api/PayrollAccount/GetPayrollAccountList");
                data = accounts.Content.ReadAsStringAsync().Result;
                PayAccountList = JsonConvert.DeserializeObject<List<PayrollAccount>>(data);
            }
            
            model.EmployeeList = empList;
            model.PayAccountList = PayAccountList;
            // Only EmpID is preset, and with EID null or absent it stays null.
            model.PayAdjustment = new PayrollAdjustment() { EmpID = EID };
            return View(model);
        }
        [Route("GetPayAdjustmentList")]
        public async Task<JsonResult> GetPayAdjustmentList()
        {
            // Throws NullReferenceException when no period has been stored in the session.
            string periodId = Session["PeriodId"].ToString();
            List<PayrollAdjustment> adjustments = new List<PayrollAdjustment>();
            int total = 0;
            using (var client = httpClient())
            {
                HttpResponseMessage response = await client.GetAsync("api/PayrollAdjustment/GetPayAdjustmentList/"+ periodId);
                string data = response.Content.ReadAsStringAsync().Result;
                adjustments = JsonConvert.DeserializeObject<List<PayrollAdjustment>>(data);
            }
            return Json(new { Result = "OK", Records = adjustments, TotalRecordCount = total });
        }
        public async Task<ActionResult> SaveAdjustment(PayAdjustmentViewModel model)
        {
            PayrollAdjustment adjustment = model.PayAdjustment;
            // The period comes from the session and overwrites any PayrollPeriod value bound from
            // the posted form.
            adjustment.PayrollPeriod = Session["PeriodId"].ToString();
            bool result = false;
            using (var client = httpClient())
            {

                string jsonString = JsonConvert.SerializeObject(adjustment);

                var content = new StringContent(jsonString, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await client.PostAsync("api/PayrollAdjustment/SaveAdjustment/", content);
                // Convert.ToBoolean parses the body text, so "true" or "false" in any letter case
                // gives the save outcome, while any other text throws FormatException.
                result = Convert.ToBoolean(response.Content.ReadAsStringAsync().Result);
            } 

            // Redirects back to the form with the employee id as EID once the save succeeded.
            if (!result)
            {
                // A failed save yields a bare 500 status with no view.
                return new HttpStatusCodeResult(500);
            }
            return RedirectToAction("PayAdjustment", "PayrollAdjustment",new { EID=adjustment.EmpID });
        }
    }
}
