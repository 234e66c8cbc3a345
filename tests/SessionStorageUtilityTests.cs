/*
 * Exercises SessionStorageUtility inside a hand-built ASP.NET session: saving listed page controls
 * and restoring them, keeping values for one screen name at a time, and storing custom controls
 * through the two base classes. Each test calls StartRequest to put a fresh in-process session on
 * HttpContext.Current before the utility is used, and restores under the same screen name and Guid
 * it stored under.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using IXNERIA.Utilities.Common;
using Xunit;

public class SessionStorageUtilityTests
{
    /// <summary>
    /// The test's round trip for custom controls goes through these two overrides, which store a
    /// string and cast it back.
    /// </summary>
    class Rating : CompositeControlBaseClass
    {
        public string Stars = "";
        public override object GetStorageValue() { return Stars; }
        public override void SetStorageValue(object value) { Stars = (string)value; }
    }

    class Picker : UserControlBaseClass
    {
        public string Choice = "";
        public override object GetStorageValue() { return Choice; }
        public override void SetStorageValue(object value) { Choice = (string)value; }
    }

    const string Guid = "3f2504e0-4f89-11d3-9a0c-0305e82c3301";

    /// <summary>
    /// Builds a request for localhost with an empty, writable in-process session using a 20-minute
    /// timeout and cookies, and makes it the current context, so any session left by an earlier
    /// test is replaced.
    /// </summary>
    static void StartRequest()
    {
        HttpContext context = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(new StringWriter()));
        SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("s", new SessionStateItemCollection(),
            new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
        HttpContext.Current = context;
    }

    [Fact]
    public void StoresAndRestoresPageControls()
    {
        HttpContext.Current = null;
        Page page = new Page();
        TextBox text = new TextBox { ID = "txt", Text = "secret" };
        DropDownList drop = new DropDownList { ID = "ddl" };
        drop.Items.Add("a"); drop.Items.Add("b");
        drop.SelectedValue = "b";
        RadioButton radio = new RadioButton { ID = "rb", Checked = true };
        RadioButtonList radios = new RadioButtonList { ID = "rbl" };
        radios.Items.Add("x"); radios.Items.Add("y");
        radios.SelectedValue = "y";
        CheckBox check = new CheckBox { ID = "chk", Checked = true };
        CheckBoxList checks = new CheckBoxList { ID = "cbl" };
        checks.Items.Add("1"); checks.Items.Add("2"); checks.Items.Add("3");
        checks.Items[0].Selected = checks.Items[2].Selected = true;
        TextBox never = new TextBox { ID = "never", Text = "keep" };
        foreach (Control c in new Control[] { text, drop, radio, radios, check, checks, never })
            page.Controls.Add(c);
        StartRequest();

        SessionStorageUtility storage = new SessionStorageUtility("Screen", Guid);
        storage.StoreControlValues(page, new List<string> { "txt", "ddl", "rb", "rbl", "chk", "cbl" });
        // GetValue returns the stored form, which the test requires to differ from the control's
        // text.
        Assert.NotEqual("secret", storage.GetValue("txt"));

        text.Text = "changed"; drop.SelectedValue = "a"; radio.Checked = false; radios.SelectedValue = "x";
        check.Checked = false; checks.ClearSelection(); never.Text = "mine";
        List<string> raised = new List<string>();
        SessionStorageUtility restorer = new SessionStorageUtility("Screen", Guid);
        restorer.ControlValueSet += (sender, e) => raised.Add(e.ControlId);
        // 'never' was not stored, so restoring leaves the text the user changed it to.
        restorer.RestoreControlValues(page, new List<string> { "txt", "ddl", "rb", "rbl", "chk", "cbl", "never" });

        Assert.Equal("secret", text.Text);
        Assert.Equal("b", drop.SelectedValue);
        Assert.True(radio.Checked);
        Assert.Equal("y", radios.SelectedValue);
        Assert.True(check.Checked);
        Assert.Equal(new[] { true, false, true }, new[] { checks.Items[0].Selected, checks.Items[1].Selected, checks.Items[2].Selected });
        Assert.Equal("mine", never.Text);
        // The event fires only for the text box, the drop-down list and the check box, not for the
        // radio button, the radio and check box lists or the unstored id.
        Assert.Equal(new[] { "txt", "ddl", "chk" }, raised);
    }

    [Fact]
    public void KeepsValuesForOneScreenAtATime()
    {
        StartRequest();
        SessionStorageUtility first = new SessionStorageUtility("ScreenA", Guid);
        first.StoreValue("Key", 42);
        // Screen names and keys match regardless of case, and the data lives in the session under
        // the key checked below.
        Assert.Equal(42, new SessionStorageUtility("screena", Guid).GetValue("KEY"));
        Assert.NotNull(HttpContext.Current.Session["__StorageUtilDynamicSessionStorageList"]);

        // Opening another screen drops the first screen's values, and even the earlier instance
        // then reads an empty string.
        Assert.Equal("", new SessionStorageUtility("ScreenB", Guid).GetValue("Key"));
        Assert.Equal("", first.GetValue("Key"));

        first.StoreValue("Key", 1);
        // ClearStorage also ignores case in the screen name.
        first.ClearStorage("SCREENA");
        Assert.Equal("", first.GetValue("Key"));
    }

    [Fact]
    public void CustomControlsJoinStorageThroughTheirBaseClasses()
    {
        HttpContext.Current = null;
        Page page = new Page();
        Rating rating = new Rating { ID = "rating", Stars = "4" };
        Picker picker = new Picker { ID = "picker", Choice = "red" };
        page.Controls.Add(rating);
        page.Controls.Add(picker);
        StartRequest();

        SessionStorageUtility storage = new SessionStorageUtility("Screen", Guid);
        List<string> ids = new List<string> { "rating", "picker" };
        storage.StoreControlValues(page, ids);
        rating.Stars = picker.Choice = "";
        List<string> raised = new List<string>();
        storage.ControlValueSet += (sender, e) => raised.Add(e.ControlId);
        storage.RestoreControlValues(page, ids);

        Assert.Equal("4", rating.Stars);
        Assert.Equal("red", picker.Choice);
        // Here the event fires for both custom controls, in the order of the id list.
        Assert.Equal(ids, raised);
    }
}
