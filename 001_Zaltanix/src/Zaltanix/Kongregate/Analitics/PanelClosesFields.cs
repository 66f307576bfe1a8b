namespace Zaltanix.Kongregate.Analitics
{
	// The field names of the PanelCloses event (their default values are in PanelCloses.GetProps).
	public enum PanelClosesFields
	{
		panel_opened_time_local,
		guild_chat_messages_view_count,
		guild_chat_messages_post_count,
		global_chat_messages_view_count,
		global_chat_messages_post_count,
		forum_threads_viewed,
		forum_posts_count,
		account_created_at_local,
		facebook_connected_at_local,
		more_games_views,
		more_games_clickthroughs,
		profiles_views,
		settings_views,
		badges_views,
		support_views,
		support_submissions,
		high_scores_views
	}
}
