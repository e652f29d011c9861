using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using Unity;

namespace Core.BaseForm
{
    /// <summary>
    /// Base of the tsbPay pages. Before the page's own PreInit it fills the page's [Dependency]
    /// properties from Container, which Application_Start fills; it reads the page's mode
    /// ("formStatus" of the query string), the query string and the signed-in user's unit.
    /// </summary>
    public class basePage : Page
    {
        /// <summary>
        /// Modes of a page. Append and EditFunctionID are other names of Add and Edit (the same
        /// states).
        /// </summary>
        public enum PageFormStatus
        {
            View,
            Add,
            Edit,
            Delete,
            Append = Add,
            EditFunctionID = Edit
        }

        /// <summary>The services the pages inject, each interface mapped to its implementation.</summary>
        public static IUnityContainer Container { get; set; }

        protected override void OnPreInit(EventArgs e)
        {
            if (Container != null)
                Container.BuildUp(GetType(), this);
            base.OnPreInit(e);
        }

        /// <summary>The mode named by "formStatus" of the query string (Add, Edit, Delete, View); View when absent.</summary>
        public PageFormStatus FormStatus
        {
            get
            {
                PageFormStatus status;
                return Enum.TryParse(Request.QueryString["formStatus"], true, out status) ? status : PageFormStatus.View;
            }
        }

        /// <summary>The query string's values by name.</summary>
        public Dictionary<string, string> QueryString
        {
            get { return Request.QueryString.AllKeys.Where(k => k != null).ToDictionary(k => k, k => Request.QueryString[k]); }
        }

        /// <summary>The signed-in user's unit (Session "default_UnitNo").</summary>
        public string UnitNo
        {
            get { return Session["default_UnitNo"] as string; }
        }
    }
}
