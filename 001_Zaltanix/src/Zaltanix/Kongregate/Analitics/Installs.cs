/*
 * Creates the install-event property template keyed by ToString on the InstallsFields members:
 * stub_field plus the five utm entries for campaign, source, medium, term and content, all null
 * and allocated anew per call.
 */
using System.Collections.Generic;
namespace Zaltanix.Kongregate.Analitics
{
    internal class Installs : PropsHolder
    {
        public Installs()
        {
        }

        public Dictionary<string, object> GetProps()
        {
            var dictionary = new Dictionary<string, object>
            {
                {InstallsFields.stub_field.ToString(), null},
                {InstallsFields.utm_campaign.ToString(), null},
                {InstallsFields.utm_source.ToString(), null},
                {InstallsFields.utm_medium.ToString(), null},
                {InstallsFields.utm_term.ToString(), null},
                {InstallsFields.utm_content.ToString(), null}
            };
            return dictionary;
        }
    }
}
