using System.Collections.Generic;
using System.Linq;
using OXk5ThDpwnv5sC6ryN;
using Xunit;

namespace DorneVo.Tests
{
    public class FavouritesTests
    {
        private static PusbGtX13Y3Og2vDc4 Dialog(Form1 form, params string[] checkedPaths)
        {
            PusbGtX13Y3Og2vDc4 dialog = new PusbGtX13Y3Og2vDc4();
            dialog.HC8egyViiw(form.Get<List<string>>("XmgDnsTcy5"));
            dialog.rZceGhUmvL(new List<string>(checkedPaths));
            return dialog;
        }

        [Fact]
        public void SelectingChecksTheFavouritesAndRemovingUnchecksOnlyThoseRemoved()
        {
            Form1 form = TestForm.OpenSample();
            string work = form.Node(@"Inbox\Work").Name;

            form.Call("I1LDi90iHT", Dialog(form, work, "Tasks"), null);

            Assert.Equal(new[] { work, "Tasks" }, form.Get<List<string>>("g6qD2WD8rW"));
            Assert.Equal(new[] { false, true, false, true }, new[] { "Inbox", @"Inbox\Work", "Calendar", "Tasks" }.Select(p => form.Node(p).Checked));

            form.Call("oCpDAY0G5o", Dialog(form, "Tasks"), null);

            Assert.Equal(new[] { work }, form.Get<List<string>>("g6qD2WD8rW"));
            Assert.True(form.Node(@"Inbox\Work").Checked);
            Assert.False(form.Node("Tasks").Checked);
        }
    }
}
