/*
 * Checks that adding a main score through the editor model gives it a numbered default label and
 * an aspect summary collection holding the four predefined rows in order, with the fourth row not
 * in use and weighted zero.
 */
using System;
using System.Collections.Generic;

using Syrofen.Domain;
using Syrofen.Support.Support;
using Syrofen.Water.PipeRenewalPlanner.Application;
using Xunit;

namespace PipeRenewalPlanner.Tests
{
	public class MainScoreEditorModelTests
	{
		[Fact]
		public void NewMainScoreHoldsThePredefinedAspectRows()
		{
			TestNetwork network = new TestNetwork();
			MainScoreEditorFormModel formModel = network.NewEditorFormModel();

			formModel.MainScoreEditorModel.AddNew();

			int id = formModel.MainScoreEditorModel.ElementId;
			Assert.Equal("Main Score - 1", network.DataSet.SupportElementManager("MainScore").ModelingElementField("Label").GetValue(id));
			ICollectionFieldListManager rows = (ICollectionFieldListManager)network.SupportField("AspectSummaryCollection").GetValue(id);
			Assert.Equal(4, rows.Count);
			List<int> aspects = new List<int>();
			// Rows are read by position, so the expected list pins their order as well as which
			// ids are present.
			for (int row = 0; row < rows.Count; row++)
			{
				aspects.Add(Convert.ToInt32(rows.Field("AspectSummaryCollection_AspectID").GetValue(row)));
			}
			Assert.Equal(new[] { -1, -2, -3, -4 }, aspects);
			Assert.False((bool)rows.Field("AspectSummaryCollection_UseAspect").GetValue(3));
			Assert.Equal(0.0, Convert.ToDouble(rows.Field("AspectSummaryCollection_Weight").GetValue(3)));
		}
	}
}
