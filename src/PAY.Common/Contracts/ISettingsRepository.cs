/*
 * Settings contract: one setting by name, all settings, settings by tag, and a database backup
 * that reports its outcome as a bool.
 */
using System;
using System.Collections.Generic;
using PAY.Common.Entities;

namespace PAY.Common.Contracts
{
    public interface ISettingsRepository : IRepository<Setting>, IDisposable
    {
        Setting GetSettingByName(string settingName);
        List<Setting> GetSettingList();
        List<Setting> GetSettingListByTag(string tagName);
        bool BackupDatabase();
    }
}
