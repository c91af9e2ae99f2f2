/*
 * Keeps the background-audio flag in the app's local settings container under a fixed key.
 */
using Windows.Storage;
using VeldaVik.Common.Services.Interfaces;
using System;

namespace VeldaVik.Common.Services.Implementations
{
    public class SettingsService : ISettingsService
    {
        readonly ApplicationDataContainer _localSettings;

        const string IsBackgroundAudioActiveSettingsKey = "IsBackgroundAudioActive";
        public bool IsBackgroundAudioActive
        {
            // The cast unboxes the stored object and would fail on null, so the constructor first
            // writes false when no value is present.
            get { return (bool) GetValue(IsBackgroundAudioActiveSettingsKey); }
            set { SetValue(IsBackgroundAudioActiveSettingsKey, value); }
        }

        public SettingsService()
        {
            // The container must be assigned before the GetValue call just below.
            _localSettings = ApplicationData.Current.LocalSettings;
            if (GetValue(IsBackgroundAudioActiveSettingsKey) == null)
            {
                IsBackgroundAudioActive = false;
            }
        }

        object GetValue(string key)
        {
            return _localSettings.Values[key];
        }

        void SetValue(string key, object value)
        {
            // Write failures are ignored, and the previously stored value stays in place.
            try
            {
                _localSettings.Values[key] = value;
            } catch (Exception)
            {
            }
        }
    }
}
