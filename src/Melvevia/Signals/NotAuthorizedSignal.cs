/*
 * Declares Melvevia error signals, each with an empty nested Trigger class that inherits its
 * firing behaviour from TriggerBase. This is the same Signal and Trigger pairing as the triggers
 * injected in BackendErrorHandler.
 */
using Melvevia.Response;
using RestSharp;
using Zenject;

namespace Melvevia.Signals
{
    /// <summary>
    /// Signals raised for Melvevia errors: most carry a message string, the generic one carries the
    /// full error entry.
    /// </summary>
    public class NotAuthorizedSignal : Signal<string>
    {
        public class Trigger : TriggerBase
        {
        }
    }
    /// <summary>
    /// Each signal is its own type even when payloads match, so a subscriber to one string signal
    /// does not receive another's messages.
    /// </summary>
    public class IdentityAlreadyInUseSignal : Signal<string>
    {
        public class Trigger : TriggerBase
        {
        }
    }

    public class IdentityValidationFailedSignal : Signal<string>
    {
        public class Trigger : TriggerBase
        {
        }
    }

    public class InvalidCredentialsSignal : Signal<string>
    {
        public class Trigger : TriggerBase
        {
        }
    }

    public class IdentityNotFoundSignal : Signal<string>
    {
        public class Trigger : TriggerBase
        {
        }
    }

    public class BadRequestSignal : Signal<string>
    {
        public class Trigger : TriggerBase
        {
        }
    }

    public class GenericErrorSignal : Signal<ErrorVO.Error>
    {
        public class Trigger : TriggerBase
        {
        }
    }
}
