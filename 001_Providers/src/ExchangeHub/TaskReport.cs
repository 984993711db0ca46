/*
 * Holds one task result line for display, with an optional click handler that receives
 * m_ClickData.
 */
using System;

namespace ExchangeHub
{
	public class TaskReport
	{
		public bool   m_IsError = false;
		public string m_Text;
		public string m_TaskCaption="";
		internal System.Object m_ClickData;
		public delegate void ClickEventHandler(System.Object data);
         internal event ClickEventHandler OnClick = null;
					

		public TaskReport( bool bError, string tc, string text)
		{	
			m_TaskCaption = tc;
			m_IsError = bError;
			m_Text = text;
		}
		public bool IsEventPressent { get { return OnClick != null; } }

		public void   Click()
		{
			if(OnClick!= null)   OnClick(m_ClickData);
		}
		/// <summary>
		/// Returns "caption - text", the caption alone when the text is empty, or the text alone
		/// when there is no caption.
		/// </summary>
		public string GetText()
		{
			string txt = m_TaskCaption;
			if (!string.IsNullOrEmpty(txt))
			{
				if (!string.IsNullOrEmpty(m_Text))
				{
					txt += " - " + m_Text;
				}
			}
			else
			{
				txt = m_Text;
			}
			return txt;
		}
	}
}
