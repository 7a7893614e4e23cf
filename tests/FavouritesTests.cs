using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace DorneVo.Tests
{
    public class FavouritesTests
    {
        private static FavouritesDialog Dialog(Form1 form, params string[] checkedPaths)
        {
            FavouritesDialog dialog = new FavouritesDialog();
            dialog.SetFolderPaths(form.Get<List<string>>("FolderPaths"));
            dialog.CheckFavourites(new List<string>(checkedPaths));
            return dialog;
        }

        [Fact]
        public void SelectingChecksTheFavouritesAndRemovingUnchecksOnlyThoseRemoved()
        {
            Form1 form = TestForm.OpenSample();
            string work = form.Node(@"Inbox\Work").Name;

            form.Call("selectFavouritesForm_FormClosed", Dialog(form, work, "Tasks"), null);

            Assert.Equal(new[] { work, "Tasks" }, form.Get<List<string>>("FavouriteFolderPaths"));
            Assert.Equal(new[] { false, true, false, true }, new[] { "Inbox", @"Inbox\Work", "Calendar", "Tasks" }.Select(p => form.Node(p).Checked));

            form.Call("removeFavouritesForm_FormClosed", Dialog(form, "Tasks"), null);

            Assert.Equal(new[] { work }, form.Get<List<string>>("FavouriteFolderPaths"));
            Assert.True(form.Node(@"Inbox\Work").Checked);
            Assert.False(form.Node("Tasks").Checked);
        }
    }
}
