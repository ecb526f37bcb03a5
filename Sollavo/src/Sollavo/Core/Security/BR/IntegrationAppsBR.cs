/*
 * Declares a handler for each integration event: email validation sending, getting data, user
 * login, password recovery, and creation or update of users, roles and user-company links. Every
 * handler takes the event's arguments, and every body is empty, so calling one changes no state
 * and returns nothing.
 */
using SOLLAVO.Core.BR;
using SOLLAVO.Core.Security.BusinessObjects;

namespace SOLLAVO.Core.Security.BR
{
    public class IntegrationAppsBR
    {

        public void OnEmailValidationSendingEvent(EmailSendingEventArgs e)
        {

        }

        public void OnGettingEvent(IntegrationDataEventArgs e)
        {

        }      

        public void OnUserLogingEvent(UserLoginEventArgs e)
        {

        }

        public void OnUserCreatedEvent(IntegrationDataEventArgs e)
        {

        }

        public void OnRoleCreatedEvent(IntegrationDataEventArgs e)
        {

        }

        public void OnUserCompanyCreatedEvent(IntegrationDataEventArgs e)
        {

        }

        public void OnRoleUpdatedEvent(IntegrationDataEventArgs e)
        {

        }

        public void OnUserUpdatedEvent(IntegrationDataEventArgs e)
        {

        }

        public void OnUserCompanyUpdatedEvent(IntegrationDataEventArgs e)
        {

        }


        public void OnPasswordRecoveryEvent(UserLoginEventArgs e)
        {

        }
    }
}
