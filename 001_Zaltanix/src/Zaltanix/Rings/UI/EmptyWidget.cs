/*
 * Fills a slot with a widget that has no content: it keeps the base initialization and resource
 * release, draws nothing on Refresh and ignores blocking, and its data type carries no fields.
 */
using UnityEngine;

namespace Zaltanix.Rings.UI
{
	public class EmptyWidget : BaseWidget
	{
		private EmptyWidgetData data
		{
			get{ return (EmptyWidgetData)baseData; } 
			set{ baseData = value; }
		}

		public override void FreeResources ()
		{
			base.FreeResources ();
		}

		public override void Initialize (BaseWidgetData _data)
		{
			base.Initialize (_data);
			Refresh ();
		}

		public override void Refresh ()
		{
			
		}

		protected override void BlockingWidget ()
		{
		}

		protected override void UnBlockingWidget ()
		{
		}
	}

	public class EmptyWidgetData : BaseWidgetData
	{
		public EmptyWidgetData ()
		{
		}
	}
}
