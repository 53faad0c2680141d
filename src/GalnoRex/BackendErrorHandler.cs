/*
 * Turns a backend error into one of three signals: an authorization error, a cooldown with an id
 * and a number of seconds, or a general backend error. Some codes are only logged. An HTTP 401
 * status wins over any error code. For cooldown codes without a fixed id, the id is read back from
 * the parameters of the request that failed.
 */
using System.Linq;
using GalnoRex.Signals;
using RestSharp;
using Zenject;

namespace GalnoRex
{
    public class BackendErrorHandler
    {
        private readonly BackendErrorSignal.Trigger _backendErrorTrigger;
        private readonly AuthorizationErrorSignal.Trigger _authorizationErrorTrigger;
        private CooldownErrorSignal.Trigger _cooldownErrorTrigger;

        [Inject]
        public BackendErrorHandler(BackendErrorSignal.Trigger backendErrorTrigger
                                   , AuthorizationErrorSignal.Trigger authorizationErrorTrigger
                                   , CooldownErrorSignal.Trigger cooldownErrorTrigger)
        {
            _backendErrorTrigger = backendErrorTrigger;
            _authorizationErrorTrigger = authorizationErrorTrigger;
            _cooldownErrorTrigger = cooldownErrorTrigger;
        }

        public void HandleError(ErrorResponseVO error, IRestResponse response)
        {
            // Checked before the code switch, so a 401 always takes the authorization path
            // whatever error.code says.
            if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                _authorizationErrorTrigger.Fire(error);
                return;
            }

            switch (error.code)
            {
                case "error.melvevia_general":
                case "error.shard_not_found":
                case "error.player_not_found_on_shard":
                case "error.auth_token_not_found":
                case "error.auth_token_invalid":
                case "error.signature_invalid":
                case "error.http.unauthorized":
                    _authorizationErrorTrigger.Fire(error);
                    break;

                case "error.player_verification_failed":
                case "error.trophy_already_unlocked":
                case "error.sword_already_unlocked":
                case "error.achievement_already_unlocked":
                case "error.http.bad_request":
                    // These codes are only logged as warnings. No signal fires, so nothing else
                    // reacts to them.
                    UnityEngine.Debug.LogWarningFormat("[WARNING] '{0}' Message: '{1}'",
                    error.code, error.message);
                    break;

                case "error.ad_credits_cool_down":
                    // The two ad cooldowns use fixed ids 1 and 2, and the error message carries
                    // the seconds.
                    HandleCooldownError(1u, error.message);
                    break;
                case "error.ad_sword_cool_down":
                    HandleCooldownError(2u, error.message);
                    break;

                case "error.community_game_cool_down":
                case "error.content_item_cool_down":
                case "error.daily_reward_cool_down":
                    // If no matching request parameter is found, the error goes to the general
                    // backend signal instead of being dropped.
                    var idParamValue = GetIdParamId(response);
                    if (idParamValue.HasValue)
                    {
                        HandleCooldownError(idParamValue.Value, error.message);
                    }
                    else
                    {
                        _backendErrorTrigger.Fire(error, response.ToFormattedError(), response);
                    }
                    break;

                default:
                    _backendErrorTrigger.Fire(error, response.ToFormattedError(), response);
                    break;
            }
        }

        private uint? GetIdParamId(IRestResponse response)
        {
            uint? value = null;

            // Takes the first request parameter whose name is in ParamIds.AllParams. Its value
            // must be a boxed uint, since unboxing to any other type throws.
            var param = response.Request.Parameters.FirstOrDefault(p => ParamIds.AllParams.Contains(p.Name));
            if (param != null)
            {
                value = (uint)param.Value;
            }

            return value;
        }

        private void HandleCooldownError(uint id, string cooldown)
        {
            // The message is read as whole seconds, so "90" gives 90. Text that is not an int
            // leaves 0, because TryParse sets the out value to 0 on failure.
            var cooldownSeconds = 0;
            int.TryParse(cooldown, out cooldownSeconds);
            _cooldownErrorTrigger.Fire(id, cooldownSeconds);
        }
    }
}
