/*
 * Builds a window whose client area is filled by a glyph host that holds a rounded yellow panel
 * and a tool box. The panel carries a label and a button, and each click raises a counter and
 * rewrites the label. The tool box gets two groups of three items each. Application.Run then shows
 * the form and keeps it open until it is closed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Special.Gui;

namespace Demo
{
	/// <summary>
	/// A Form holding a GlyphHostControl: a panel with a label and a button, and a tool box.
	/// </summary>
	public static class Program
	{
		[STAThread]
		public static void Main()
		{
			Form form = new Form();
			form.Text = "Special.Gui demo";
			form.ClientSize = new Size(480, 300);

			GlyphHostControl host = new GlyphHostControl();
			host.Dock = DockStyle.Fill;
			host.BackColor = Color.White;
			form.Controls.Add(host);

			PanelGlyph panel = new PanelGlyph();
			panel.Bounds = new Rectangle(20, 20, 240, 160);
			panel.BackColor = Color.LightYellow;
			panel.Fillet = 16;
			host.Children.Add(panel);

			TextGlyph label = new TextGlyph();
			label.Text = "Clicks: 0";
			label.Bounds = new Rectangle(20, 20, 200, 40);
			panel.Children.Add(label);

			Special.Gui.Button button = new Special.Gui.Button("Click me");
			button.Bounds = new Rectangle(70, 90, 100, 30);
			panel.Children.Add(button);
			int clicks = 0;
			// The handler captures the local clicks, so the count lives between clicks; the
			// pre-increment makes the first click show "Clicks: 1".
			button.Click += delegate { label.Text = "Clicks: " + (++clicks); };

			ToolBox toolBox = new ToolBox();
			toolBox.Bounds = new Rectangle(290, 20, 170, 260);
			// Its left edge, 290, lies right of the panel's right edge, 20 + 240 = 260, so the two
			// do not overlap.
			host.Children.Add(toolBox);
			foreach (string title in new string[] { "Shapes", "Colors" })
			{
				ToolBoxGroup group = new ToolBoxGroup(title);
				toolBox.Groups.Add(group);
				for (int i = 1; i <= 3; i++)
				{
					ToolBoxItem item = new ToolBoxItem();
					item.Text = title + " " + i;
					group.Items.Add(item);
				}
			}
			// Makes "Shapes" the selected group.
			toolBox.SelectedGroup = toolBox.Groups[0];

			Application.Run(form);
		}
	}
}
