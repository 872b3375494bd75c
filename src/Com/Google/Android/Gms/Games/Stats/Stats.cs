/*
 * Declares an interface whose load call takes a client and a flag and returns a pending result,
 * plus a result type that exposes player stats.
 */
using UnityEngine;

namespace Com.Google.Android.Gms.Games.Stats
{
	using Com.Google.Android.Gms.Common.Api;
	
	public interface Stats
	{
		PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats (GoogleApiClient arg_GoogleApiClient_1, bool  arg_bool_2);
	}

    public interface Stats_LoadPlayerStatsResult : Result
    {
            PlayerStats getPlayerStats();
    }
}
