/*
 * Opens the main score editor form on a fresh test network and checks which panel is visible,
 * whether the delete button is enabled and how many rows the aspect summary grid holds. Control
 * reads a private control field of the form by name. Click raises a tool-strip item's click
 * through ToolStrip's protected handler and then pumps messages. FindGrid searches the grid
 * control's children for the DataGridView that holds the rows.
 */
using System.Reflection;
using System.Windows.Forms;

using Syrofen.Framework.Windows.Forms.Grid.Components;
using Syrofen.Water.PipeRenewalPlanner.Forms;
using Xunit;

namespace PipeRenewalPlanner.Tests
{
	public class EditorWindowTests
	{
		private static T Control<T>(Form form, string name)
		{
			return (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
		}

		private static MainScoreEditorForm OpenEditor(TestNetwork network)
		{
			// Each call builds its own form model; callers dispose the form in a using block.
			MainScoreEditorForm form = new MainScoreEditorForm(network.NewEditorFormModel());
			form.Show();
			Application.DoEvents();
			return form;
		}

		[Fact]
		public void EditorOpensOnTheWelcomePanelWithoutMainScores()
		{
			using (MainScoreEditorForm form = OpenEditor(new TestNetwork()))
			{
				Assert.True(Control<Panel>(form, "panelWelcome").Visible);
				Assert.False(Control<Panel>(form, "panelEditor").Visible);
				Assert.False(Control<ToolStripButton>(form, "toolStripButtonMainScoreDelete").Enabled);
			}
		}

		[Fact]
		public void NewMainScoreShowsTheEditorWithTheFourPredefinedAspects()
		{
			using (MainScoreEditorForm form = OpenEditor(new TestNetwork()))
			{
				Click(Control<ToolStripButton>(form, "toolStripButtonMainScoreNew"));
				Application.DoEvents();

				Assert.True(Control<Panel>(form, "panelEditor").Visible);
				Assert.False(Control<Panel>(form, "panelWelcome").Visible);
				FlexGridControl grid = Control<CollectionFieldDefinitionControl>(form, "cfdcAspectSummary").FlexGridControl;
				DataGridView view = FindGrid(grid);
				// Four rows, one for each predefined aspect that a new main score gets.
				Assert.Equal(4, view.Rows.Count);
			}
		}

		/// <summary>A click on a tool-strip item as the tool strip reports it (Mono's PerformClick does not raise ItemClicked).</summary>
		internal static void Click(ToolStripItem item)
		{
			typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(item.Owner, new object[] { new ToolStripItemClickedEventArgs(item) });
			Application.DoEvents();
		}

		/// <summary>
		/// Depth-first search that returns the first DataGridView found, or null when the subtree
		/// has none.
		/// </summary>
		private static DataGridView FindGrid(Control parent)
		{
			foreach (Control child in parent.Controls)
			{
				DataGridView view = child as DataGridView ?? FindGrid(child);
				if (view != null)
				{
					return view;
				}
			}
			return null;
		}
	}
}
