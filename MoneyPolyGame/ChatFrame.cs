/*
 * A chat panel that shows incoming messages in a read-only rich text box and sends typed text
 * either to everyone or to one chosen player. Incoming events are posted to the UI thread, where
 * the sender's name is appended and styled in colour and bold. The combo box items and m_UsersIDs
 * are kept as parallel lists: index 0 is the translated "to all" entry mapped to PUBLIC_MESSAGE,
 * and each added player appends its name and ID at the same index. Locally echoed private messages
 * use m_OwnUserID, which is set only when the own player is added.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace MonopolXP
{
	internal class ChatFrame : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Button SendMessageButton;
		private System.Windows.Forms.TextBox SendTextBox;
		private System.Windows.Forms.ComboBox SelectUserCheckBox;
		private System.Windows.Forms.RichTextBox ChatBox;

		private GameBusinessLogic m_GameBusinessLogic;
		/// <summary>
		/// Sentinel ID stored at index 0 of m_UsersIDs, meaning the message goes to all players.
		/// </summary>
		private const int PUBLIC_MESSAGE = -1;

		/// <summary>
		/// Same order and length as SelectUserCheckBox.Items, so a combo index maps straight to a
		/// player ID.
		/// </summary>
		private List<int> m_UsersIDs;
		private PlayersList m_Players;
		/// <summary>
		/// Stays 0 until OnPlayerAdded sees the player flagged as OwnPlayer.
		/// </summary>
		private int m_OwnUserID;
		// the names and the players' details are bold, in one font for all of them
		private Font m_BoldFont;
	
		#region RTB support

		/// <summary>
		/// Win32 SendMessage, used here with WM_SETREDRAW to turn the chat box's painting off and
		/// on around each append and format.
		/// </summary>
		[DllImport("user32", EntryPoint = "SendMessage")]
		internal static extern int SendMessage(int hWnd, uint Msg, int wParam, int lParam);
		private const int EM_SCROLL = 0xB5;         // Scrolls the text, wParam = Direction, lParam = Not Used
		private const int WM_SETREDRAW = 0x000B;

		#endregion
	
		/// <summary>Required designer variable.</summary>
		private System.ComponentModel.Container components = null;

		internal ChatFrame(GameBusinessLogic a_GameBusinessLogic, PlayersList a_Players)
		{
			m_GameBusinessLogic = a_GameBusinessLogic;
			m_Players = a_Players;
			
			InitializeComponent();
			SelectUserCheckBox.Items.Add(General.Translator.Translate("@ToAll"));
			SelectUserCheckBox.Text = SelectUserCheckBox.Items[0].ToString();

			m_UsersIDs = new List<int>();
			m_UsersIDs.Add(PUBLIC_MESSAGE);
		}

		internal void SetWatchMode(bool a_Watch)
		{
			SendTextBox.Visible = ! a_Watch;
			SelectUserCheckBox.Visible = ! a_Watch;
		}

		internal void OnChatMessageReceive(object sender, ChatMessageEventArgs e)
		{
			// The event may be raised off the UI thread, so the work is posted to the control's
			// thread without waiting for it.
			this.BeginInvoke(new ReceiveChatMessageDelegate(OnChatMessageReceiveGUIThread), new Object[2]{sender, e});
		}
		
		internal void OnChatMessageReceiveGUIThread(object sender, ChatMessageEventArgs e)
		{
			// Painting stays off while text is selected for formatting, so the selection is never
			// drawn.
			SendMessage((int) ChatBox.Handle, WM_SETREDRAW, 0, 0);				

			string playerName = m_Players.GetPlayerByID(e.UserID).PlayerName;
			Color messageColor;

			if (! e.IsForEveryBody)
			{
				playerName = playerName + "(" + General.Translator.Translate("@Private") + ")";
				messageColor = Color.Red;
			}
			else
			{
				messageColor = Color.Blue;
			}

			ChatBox.AppendText(playerName + ": ");
			// Selects the name and colon. For name "Ann" appended at length P, the new length is
			// P+5, so the start is P+5-3-2 = P and the length is 4, covering "Ann:".
			ChatBox.Select(ChatBox.Text.Length - playerName.Length - 2, playerName.Length + 1);
			ChatBox.SelectionColor = messageColor;
			// Created once on first use and then shared by every later formatted entry.
			if (m_BoldFont == null)
				m_BoldFont = new Font(ChatBox.Font.FontFamily, ChatBox.Font.Size, FontStyle.Bold);
			ChatBox.SelectionFont = m_BoldFont;
			ChatBox.ForeColor = Color.Black;

			ChatBox.AppendText(e.Text + "\n");
				
			SendMessage((int) ChatBox.Handle, WM_SETREDRAW, 1, 0);
			ChatBox.ScrollToCaret();
			ChatBox.Refresh(); 
		}

		/// <summary>Clean up any resources being used.</summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.SendMessageButton = new System.Windows.Forms.Button();
			this.SendTextBox = new System.Windows.Forms.TextBox();
			this.ChatBox = new RichTextBox();
			this.SelectUserCheckBox = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// SendMessageButton
			// 
			this.SendMessageButton.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.SendMessageButton.Location = new System.Drawing.Point(275, 82);
			this.SendMessageButton.Name = "SendMessageButton";
			this.SendMessageButton.Size = new System.Drawing.Size(48, 24);
			this.SendMessageButton.TabIndex = 7;
			this.SendMessageButton.Text = "@Send";
			this.SendMessageButton.Visible = false;
			this.SendMessageButton.Click += new System.EventHandler(this.SendMessageButton_Click);
			// 
			// SendTextBox
			// 
			this.SendTextBox.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.SendTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			float resolutionScaleRatioChat = GUI.General.GUIUtilities.GetDpiX(this)/96;
			this.SendTextBox.Font = new System.Drawing.Font("Arial", 9.75F/resolutionScaleRatioChat, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.SendTextBox.Location = new System.Drawing.Point(22, 93);
			this.SendTextBox.MaxLength = 400;
			this.SendTextBox.Name = "SendTextBox";
			this.SendTextBox.Size = new System.Drawing.Size(186, 15);
			this.SendTextBox.TabIndex = 6;
			this.SendTextBox.Visible = false;
			this.SendTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SendTextBox_KeyDown);
			// 
			// ChatBox
			// 
			this.ChatBox .Anchor = System.Windows.Forms.AnchorStyles.None;
			this.ChatBox.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(231)), ((System.Byte)(236)), ((System.Byte)(239)));
			this.ChatBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.ChatBox.Location = new System.Drawing.Point(8, 25);
			this.ChatBox.Name = "ChatBox";
			this.ChatBox.ReadOnly = true;
			this.ChatBox.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.ChatBox.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.ForcedVertical;
			this.ChatBox.Size = new System.Drawing.Size(297, 58);
			this.ChatBox.TabIndex = 9;
			this.ChatBox.Text = "";
			// 
			// SelectUserCheckBox
			// 
			this.SelectUserCheckBox.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.SelectUserCheckBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.SelectUserCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.SelectUserCheckBox.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
			this.SelectUserCheckBox.Location = new System.Drawing.Point(225, 92);
			this.SelectUserCheckBox.Name = "SelectUserCheckBox";
			this.SelectUserCheckBox.Size = new System.Drawing.Size(72, 20);
			this.SelectUserCheckBox.TabIndex = 8;
			this.SelectUserCheckBox.Visible = false;
			// 
			// ChatFrame
			// 
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.Controls.Add(this.ChatBox);
			this.Controls.Add(this.SelectUserCheckBox);
			this.Controls.Add(this.SendMessageButton);
			this.Controls.Add(this.SendTextBox);
			this.Name = "ChatFrame";
			this.Size = new System.Drawing.Size(312, 123);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		
		private void SendMessageButton_Click(object sender, System.EventArgs e)
		{
			// Empty text sends nothing, but the box is still cleared below.
			if (SendTextBox.Text != "")
			{
				// Looks up the selected entry by its text and uses that index in the parallel ID
				// list.
				int idxOfCB = SelectUserCheckBox.Items.IndexOf(SelectUserCheckBox.Text);
				int messageReceiverID = m_UsersIDs[idxOfCB];
				
				if (PUBLIC_MESSAGE == messageReceiverID)
				{
					m_GameBusinessLogic.SendChatMessage(SendTextBox.Text);
				}
				else
				{
					m_GameBusinessLogic.SendChatMessage(SendTextBox.Text, messageReceiverID);
					// Only private messages are appended locally here. Public ones are shown only
					// if they arrive through OnChatMessageReceive.
					OnChatMessageReceiveGUIThread(this, new ChatMessageEventArgs(SendTextBox.Text, false, m_OwnUserID));
				}
			}
			SendTextBox.Text = "";
		}

		private void SendTextBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				// Enter reuses the click handler. The null EventArgs is safe because that handler
				// never reads it.
				SendMessageButton_Click(sender, null);
			}
		}

		internal void OnPlayerAdded(object sender, AddRemoveUserEventArgs e)
		{
			Player player = m_Players.GetPlayerByID(e.PlayerID);
			
			SelectUserCheckBox.Items.Add(player.PlayerName);
			m_UsersIDs.Add(e.PlayerID);
			
			SendMessage((int) ChatBox.Handle, WM_SETREDRAW, 0, 0);				
			string infoMessage = "";
			string sPlayerRanking="";
			// A ranking of 0 is shown as the translated "N/A" instead of a number.
			if (player.PlayerRanking == 0)
				sPlayerRanking = General.Translator.Translate("@N/A");
			else
				sPlayerRanking = player.PlayerRanking.ToString();
			string sPlayerSecondaryRanking="";
			if (player.PlayerSecondaryRanking == 0)
				sPlayerSecondaryRanking = General.Translator.Translate("@N/A");
			else
				sPlayerSecondaryRanking = player.PlayerSecondaryRanking.ToString();
			
			infoMessage = player.PlayerName + Environment.NewLine + General.Translator.Translate("@Rating points:") +
				" " + player.PlayerPoints.ToString() + " " + General.Translator.Translate("@Ranking:") +
				" " + sPlayerRanking + Environment.NewLine + General.Translator.Translate("@Secondary Rating points:") +
				" " + player.PlayerSecondaryPoints.ToString() + " " + General.Translator.Translate("@Secondary Ranking:") +
				" " + sPlayerSecondaryRanking;

			ChatBox.AppendText(infoMessage);
			ChatBox.Select(ChatBox.Text.Length - infoMessage.Length + 2, infoMessage.Length);
			ChatBox.SelectionColor = Color.Red;
			if (m_BoldFont == null)
				m_BoldFont = new Font(ChatBox.Font.FontFamily, ChatBox.Font.Size, FontStyle.Bold);
			ChatBox.SelectionFont = m_BoldFont;
			ChatBox.AppendText("\n");
			SendMessage((int) ChatBox.Handle, WM_SETREDRAW, 1, 0);
			ChatBox.ScrollToCaret();
			ChatBox.Refresh(); 
			
			// Recorded so private messages the user sends can be echoed under their own name.
			if (player.OwnPlayer)
			{
				m_OwnUserID = player.PlayerID;
			}
		}

		internal void OnPlayerRemoved(object sender, AddRemoveUserEventArgs e)
		{
			// The index found in the ID list is removed from both lists, so they stay parallel.
			int idx = m_UsersIDs.IndexOf(e.PlayerID);

			if (idx != -1)
			{
				m_UsersIDs.RemoveAt(idx);
				SelectUserCheckBox.Items.RemoveAt(idx);

				// If removing the entry leaves nothing selected, the selection falls back to the
				// "to all" entry.
				if (SelectUserCheckBox.Text.Length == 0)
				{
					SelectUserCheckBox.Text = SelectUserCheckBox.Items[0].ToString();
				}
			}
		}

		internal void SetMainChatBoxBounds(int a_Left, int a_Top, int a_Width, int a_Height)
		{
			SetComponentBounds(this.ChatBox, a_Left, a_Top, a_Width, a_Height);
		}

		internal void SetSendChatBoxBounds(int a_Left, int a_Top, int a_Width, int a_Height)
		{
			SetComponentBounds(this.SendTextBox, a_Left, a_Top, a_Width, a_Height);

		}

		private void SetComponentBounds(Control a_Control, int a_Left, int a_Top, int a_Width, int a_Height)
		{
			a_Control.Left =a_Left;
			a_Control.Top = a_Top;
			a_Control.Width = a_Width;
			a_Control.Height = a_Height;
		}

	}
}
