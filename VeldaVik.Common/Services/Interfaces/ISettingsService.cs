/*
 * Holds one read-write setting: whether background audio is active.
 */
namespace VeldaVik.Common.Services.Interfaces
{
	public interface ISettingsService
	{
		bool IsBackgroundAudioActive { get; set; }
	}
}
