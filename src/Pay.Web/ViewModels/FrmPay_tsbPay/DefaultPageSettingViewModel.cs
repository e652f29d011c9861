/*
 * Serializable page settings with a page size that every new instance sets to 10.
 */
using System;

namespace Pay.Web.ViewModels.FrmPay_tsbPay
{
    [Serializable]
    public class DefaultPageSettingViewModel
    {
        public DefaultPageSettingViewModel()
        {
            this.PageSize = 10;
        }
        public Int32 PageSize { get; set; }
    }
}
