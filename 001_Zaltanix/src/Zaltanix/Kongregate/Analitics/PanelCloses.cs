/*
 * Holds the property template for panel-close events: seventeen counters and timestamps covering
 * chat, forum, account and Facebook links, extra games, profile, settings, badge, support and
 * high-score views. GetProps returns them all as null in a new dictionary keyed by ToString on the
 * PanelClosesFields members.
 */
using System.Collections.Generic;
namespace Zaltanix.Kongregate.Analitics
{
    /// <summary>
    ///     Class holding fields for specified event
    /// </summary>
    class PanelCloses : PropsHolder
    {
        public PanelCloses()
        {
        }

        public Dictionary<string, object> GetProps()
        {
            // Every value starts as null, not zero, so an unset counter stays distinguishable from
            // a count of zero; listing a member twice makes the Add-based initializer throw
            // ArgumentException.
            var dictionary = new Dictionary<string, object>
            {
                {PanelClosesFields.panel_opened_time_local.ToString(), null},
                {PanelClosesFields.guild_chat_messages_view_count.ToString(), null},
                {PanelClosesFields.guild_chat_messages_post_count.ToString(), null},
                {PanelClosesFields.global_chat_messages_view_count.ToString(), null},
                {PanelClosesFields.global_chat_messages_post_count.ToString(), null},
                {PanelClosesFields.forum_threads_viewed.ToString(), null},
                {PanelClosesFields.forum_posts_count.ToString(), null},
                {PanelClosesFields.account_created_at_local.ToString(), null},
                {PanelClosesFields.facebook_connected_at_local.ToString(), null},
                {PanelClosesFields.more_games_views.ToString(), null},
                {PanelClosesFields.more_games_clickthroughs.ToString(), null},
                {PanelClosesFields.profiles_views.ToString(), null},
                {PanelClosesFields.settings_views.ToString(), null},
                {PanelClosesFields.badges_views.ToString(), null},
                {PanelClosesFields.support_views.ToString(), null},
                {PanelClosesFields.support_submissions.ToString(), null},
                {PanelClosesFields.high_scores_views.ToString(), null}
            };
            return dictionary;
        }
    }
}
