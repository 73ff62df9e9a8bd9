/*
 * Error codes for an ad impression that fails, each with a fixed integer value.
 */
using UnityEngine;

namespace ChartboostSDK
{
	public enum CBImpressionError
	{
		Internal                          = 0,
		InternetUnavailable               = 1,
		TooManyConnections                = 2,
		WrongOrientation                  = 3,
		FirstSessionInterstitialsDisabled = 4,
		NetworkFailure                    = 5,
		NoAdFound                         = 6,
		/// <summary>
		/// The numbering skips 7, so code that casts raw integers to this enum cannot assume a
		/// gapless range.
		/// </summary>
		ImpressionAlreadyVisible          = 8,
		NoHostActivity                    = 9,
		UserCancellation                  = 10,
		InvalidLocation                   = 11,
		VideoUnAvailable                  = 12,
		VideoIdMissing                    = 13,
		ErrorPlayingVideo                 = 14,
		InvalidResponse                   = 15,
		AssetsDownloadFailure             = 16,
		ErrorCreatingView                 = 17,
		ErrorDisplayingView               = 18
	}
}
