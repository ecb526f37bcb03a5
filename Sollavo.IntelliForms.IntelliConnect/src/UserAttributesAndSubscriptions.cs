/*
 * Pairs a user's subscription ids with that user's attributes so both can be returned from one
 * call.
 */
namespace Sollavo.IntelliForms.IntelliConnect
{
    public class UserAttributesAndSubscriptions
    {
        public UserAttributesAndSubscriptions(int[] subscriptions, UserAttributes userAttributes)
        {
            Subscriptions = subscriptions;
            this.UserAttributes = userAttributes;
        }

        public int[] Subscriptions { get; set; }

        public UserAttributes UserAttributes { get; set; }
    }
}
