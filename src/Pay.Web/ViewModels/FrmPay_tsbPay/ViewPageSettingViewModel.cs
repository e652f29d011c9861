/*
 * Serializable settings holder with no members and an empty constructor.
 */
using System;
namespace Pay.Web.ViewModels.FrmPay_tsbPay
{
    [Serializable]
    public class ViewPageSettingViewModel
    {
        public ViewPageSettingViewModel()
        {

        }
    }
}
