/*
 * Drives the program end to end by invoking its Main on a separate STA thread and feeding it
 * values through a text file that the in-process service reads. It then checks what the window
 * lists and what the DAI controller prints. The static constructor runs once: it writes baseline
 * values, sends Console output into a synchronized in-memory writer, and starts the service. Each
 * test instance takes a new module index and uses client port 9300 + index, so programs from
 * different tests do not share a port. Commands() filters the shared console by a per-module
 * prefix, and UI changes go through the synchronous Invoke so they have run before the next
 * assertion.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using RaltaLia.Instruments.LVPhasor;
using RaltaLia.LVDacEms.Acq;
using RaltaLia.LVDacEms.LVEmsCommon;
using RaltaLia.LVDacEms.LVPhasorEms;
using Xunit;

namespace RaltaLia.Tests
{
    /// <summary>
    /// Each test starts the program through its Main, as the parent program does, on a module index
    /// of its own, against the stand-in service run in this process; it closes the window at the end.
    /// </summary>
    public class LVPhasorEMSTests : IDisposable
    {
        private const int ServicePort = 9265;
        /// <summary>
        /// GetTempFileName creates the file and returns its path; the file is shared by every test,
        /// so WriteValues in one test changes the values that all running programs read.
        /// </summary>
        private static readonly string ValuesFile = Path.GetTempFileName();
        private static readonly StringWriter ServiceConsole = new StringWriter();
        /// <summary>
        /// The synchronized wrapper locks on itself for each write, which is why Commands takes the
        /// same lock while reading the buffer.
        /// </summary>
        private static readonly TextWriter ServiceOutput = TextWriter.Synchronized(ServiceConsole);
        private static readonly string[] ChannelNames = { "E1", "E2", "E3", "E4", "I1", "I2", "I3", "I4" };
        private static int sLastIndex;

        /// <summary>
        /// The first instance gets 1, the next 2, and so on, giving each program its own module
        /// index and client port.
        /// </summary>
        protected int mIndex = ++sLastIndex;
        protected Thread mMain;
        protected LVPhasor mApp;

        static LVPhasorEMSTests()
        {
            // The values are written before the service starts, so its first frame has a full file
            // to read.
            WriteValues(0);
            // Redirection comes before Serve so that the controller's very first prints are
            // captured too.
            Console.SetOut(ServiceOutput);
            AcqService.Serve(ValuesFile, ModuleConnectionMode.Integrated, ServicePort);
        }

        public LVPhasorEMSTests()
        {
            // Captured before the new Main starts so that the wait below notices this test's
            // program rather than one left by an earlier test.
            LVPhasor previous = LVPhasor.GetApp();
            // The optional fifth argument is left out.
            string[] args = { "tcp://localhost:" + ServicePort + "/LVDacEmsAcq.rem", "0", (9300 + mIndex).ToString(), mIndex.ToString() };
            // Main is a non-public static method, hence the binding flags; Invoke takes its
            // string[] wrapped as the single element of an object[].
            MethodInfo main = typeof(LVPhasorEMSModule).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            mMain = new Thread(() => main.Invoke(null, new object[] { args }));
            // Windows Forms needs an STA thread for the window, and the apartment state must be
            // set before Start.
            mMain.SetApartmentState(ApartmentState.STA);
            mMain.Start();
            WaitFor(() => LVPhasor.GetApp() != previous);
            mApp = LVPhasor.GetApp();
            // Waits until the E1 row appears, that is, until the first frame has been listed.
            WaitFor(() => Shown("E1") != null);
        }

        public void Dispose()
        {
            // A test that already closed the window leaves the thread dead, so Dispose has nothing
            // to close.
            if (mMain.IsAlive)
            {
                // Close must run on the UI thread; BeginInvoke posts it there without blocking,
                // and the Join then asserts that Main returned within ten seconds.
                mApp.MainForm.BeginInvoke(new MethodInvoker(mApp.MainForm.Close));
                Assert.True(mMain.Join(10000));
            }
        }

        #region The values

        [Fact]
        public void FrameOfTheServiceReachesTheValuesOfEachChannel()
        {
            WriteValues(0.5f);
            // I4 is polled because it is the last channel; Expected(7, 0.5f) gives "I4 57.50 Hz
            // 80.50 A 210.5°".
            WaitFor(() => Shown("I4") == Expected(7, 0.5f));
            for (int i = 0; i < 8; i++)
                Assert.Equal(Expected(i, 0.5f), Shown(ChannelNames[i]));
        }

        [Fact]
        public void EmptyBatchLeavesTheShownValues()
        {
            // PhasorData is not public, so it is fetched by name from the module's assembly.
            Type phasorData = typeof(LVPhasorEMSModule).Assembly.GetType("RaltaLia.LVDacEms.LVPhasorEms.PhasorData");
            LVBasicAcqDataProvider provider = (LVBasicAcqDataProvider)mApp.AcqFactory.GetMultiInstanceOf(typeof(LVBasicAcqDataProvider), mIndex);
            string shown = Shown("E1");
            // With 0 as the last argument, the E1 row stays as it was even after the file changes
            // and a second passes.
            provider.InitDataReception(phasorData, mIndex, 0);
            WriteValues(2);
            // A fixed sleep is used because a change here would itself be the failure, so there is
            // nothing to wait for.
            Thread.Sleep(1000);
            Assert.Equal(shown, Shown("E1"));

            // The acquisition goes on after the empty batches.
            provider.InitDataReception(phasorData, mIndex, 1);
            WaitFor(() => Shown("E1") != shown);
            // With a shift of 2, E1 reads "E1 52.00 Hz 12.00 V 2.0°".
            Assert.Equal(Expected(0, 2), Shown("E1"));
        }

        [Fact]
        public void ClosingTheWindowDisposesTheModuleAndStopsItsAcquisitionThread()
        {
            // The acquisition client's thread is reached through two private fields, one nested
            // inside the other.
            Thread acquisition = (Thread)Field(Field(mApp.Module, "acqClient"), "mThread");
            Assert.True(acquisition.IsAlive);
            mApp.MainForm.BeginInvoke(new MethodInvoker(mApp.MainForm.Close));
            Assert.True(mMain.Join(10000));
            // Once Main has returned, a dead acquisition thread shows that disposing the module
            // stopped it.
            Assert.False(acquisition.IsAlive);
        }

        #endregion The values

        #region The settings and the DAI controller

        [Fact]
        public void OpeningTheWindowWritesTheWholeState()
        {
            // After the connection mode query, the reference is set to 0 and all eight inputs are
            // set On; input 0 is then set On once more because it is the reference.
            Assert.Equal(new[] { "GetConnectionMode() = Integrated", "SetPhasorRef(0)" }.Concat(Inputs("On", "On", "On", "On", "On", "On", "On", "On")).Concat(new[] { "SetPhasorInput(0, On)" }), Commands());
        }

        [Fact]
        public void ChannelAndReferenceChangesReachTheControllerByTheRules()
        {
            CheckBox[] boxes = (CheckBox[])Field(mApp.MainForm, "mChannelBoxes");
            // In mLists, index 0 holds the voltage division, 1 the current division and 2 the
            // reference.
            ComboBox reference = ((ComboBox[])Field(mApp.MainForm, "mLists"))[2];
            int before = Commands().Length;
            OnUi(() => boxes[1].Checked = false);
            // A reference change re-sends all eight inputs, then forces the reference On.
            OnUi(() => reference.SelectedItem = LVPhasorSettings.RefPhasor.Channel2E2);
            // The reference channel stays On.
            OnUi(() => boxes[1].Checked = true);
            // Unchecking the reference's box still sends "SetPhasorInput(1, On)".
            OnUi(() => boxes[1].Checked = false);
            // It stays On when the whole state is written.
            OnUi(() => Settings.Write());
            // After a reference change to E2, input 1 is sent with its box's state, Off, and is
            // then forced On by the extra command that follows each block.
            string[] all = new[] { "SetPhasorRef(1)" }.Concat(Inputs("On", "Off", "On", "On", "On", "On", "On", "On")).ToArray();
            Assert.Equal(new[] { "SetPhasorInput(1, Off)" }.Concat(all)
                .Concat(new[] { "SetPhasorInput(1, On)", "SetPhasorInput(1, On)", "SetPhasorInput(1, On)" }).Concat(all)
                .Concat(new[] { "SetPhasorInput(1, On)" }), Commands().Skip(before));

            // A channel set Off is not listed.
            WaitFor(() => Shown("E2") == null);
            // The E2 row disappears even though the controller keeps input 1 On, so the list
            // follows the box.
            Assert.Null(Shown("E2"));
            Assert.NotNull(Shown("E3"));
        }

        [Fact]
        public void DivisionChangeSendsNothingToTheController()
        {
            ComboBox[] lists = (ComboBox[])Field(mApp.MainForm, "mLists");
            int before = Commands().Length;
            OnUi(() => lists[0].SelectedItem = LVPhasorSettings.VoltDiv.V100);
            // The setting itself changes while the command count stays the same.
            Assert.Equal(LVPhasorSettings.VoltDiv.V100, Settings[LVPhasorSettings.Setting.VoltDiv].Value);
            Assert.Equal(before, Commands().Length);
        }

        [Fact]
        public void ControllerThatThrowsIsTracedAndTheProgramRuns()
        {
            StringWriter trace = new StringWriter();
            TextWriterTraceListener listener = new TextWriterTraceListener(trace);
            Trace.Listeners.Add(listener);
            // The DAI refuses a reference outside its inputs 0-7.
            OnUi(() => Settings[LVPhasorSettings.Setting.RefPhasor].Value = (LVPhasorSettings.RefPhasor)8);
            // The listener is removed straight away so that it captures only this one change.
            Trace.Listeners.Remove(listener);
            Assert.Contains("0-7", trace.ToString());

            WriteValues(3);
            // New values still arrive after the exception: E1 reads "E1 53.00 Hz 13.00 V 3.0°".
            WaitFor(() => Shown("E1") == Expected(0, 3));
            Assert.Equal(Expected(0, 3), Shown("E1"));
        }

        #endregion The settings and the DAI controller

        #region Save and restore by the parent program

        [Fact]
        public void SaveHoldsTheChangedSettingsAndWindow()
        {
            ComboBox[] lists = (ComboBox[])Field(mApp.MainForm, "mLists");
            CheckBox[] boxes = (CheckBox[])Field(mApp.MainForm, "mChannelBoxes");
            OnUi(() =>
            {
                lists[0].SelectedItem = LVPhasorSettings.VoltDiv.V10;
                lists[1].SelectedItem = LVPhasorSettings.CurrentDiv.mA250;
                lists[2].SelectedItem = LVPhasorSettings.RefPhasor.Channel7I3;
                boxes[2].Checked = false;
                mApp.Module.ColorSettings[LVPhasorColorModuleSettings.Setting.ColorBackground].Value = Color.Navy;
                mApp.MainForm.Location = new Point(40, 30);
                mApp.MainForm.Size = new Size(500, 660);
            });
            LVPhasorEmsSerializable saved = Saved();
            // The divisions are saved as plain numbers, and the reference as a zero-based channel
            // number; Channel7I3 is saved as 6.
            Assert.Equal(new[] { 10, 250, 6 }, new[] { saved.VoltDiv, saved.CurrentDiv, saved.ReferencePhasor });
            Assert.Equal(new[] { OnOffEnumFullText.Off, OnOffEnumFullText.On }, new[] { saved.E3, saved.I3 });
            Assert.Equal(Color.Navy.ToArgb(), saved.BackgroundColor);
            // E1's colour was never changed, so the saved value is expected to stay Red.
            Assert.Equal(Color.Red.ToArgb(), saved.E1Color);
            Assert.Equal(new Point(40, 30), saved.WindowLocation);
            Assert.Equal(new Size(500, 660), saved.WindowSize);
        }

        [Fact]
        public void RestoreWithVersion403AppliesAllAndSendsTheInputs()
        {
            LVPhasorEmsSerializable restored = Restorable();
            // On a machine whose culture uses a decimal comma.
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("fr-FR");
            // "4.03" is the version argument, under which the test expects every setting, colours
            // included, to be applied.
            PublishedModule().SetSettings(restored, "4.03");
            // An empty Invoke returns only once the UI thread reaches it, after any work queued
            // ahead of it.
            OnUi(() => { });
            // Resetting to null keeps threads started later from inheriting the fr-FR culture.
            CultureInfo.DefaultThreadCurrentCulture = null;
            Assert.Equal(restored, Saved());
            // The inputs go to the controller; I1, the reference, is kept On there.
            Assert.Equal(Inputs("On", "On", "Off", "On", "On", "Off", "On", "On"), Commands().Skip(Commands().Length - 8));
        }

        [Fact]
        public void RestoreWithVersion3LeavesTheColours()
        {
            LVPhasorEmsSerializable before = Saved();
            LVPhasorEmsSerializable restored = Restorable();
            // With version "3", VoltDiv is expected to be applied while all four checked colours
            // keep their previous values.
            PublishedModule().SetSettings(restored, "3");
            OnUi(() => { });
            LVPhasorEmsSerializable after = Saved();
            Assert.Equal(restored.VoltDiv, after.VoltDiv);
            Assert.Equal(new[] { before.E1Color, before.I4Color, before.BackgroundColor, before.GrapheColor },
                new[] { after.E1Color, after.I4Color, after.BackgroundColor, after.GrapheColor });
        }

        #endregion Save and restore by the parent program

        #region Helpers

        /// <summary>
        /// The module as its parent program reaches it, on its client port.
        /// </summary>
        private LVPhasorModule PublishedModule()
        {
            // Activator.GetObject only builds a remoting proxy; the server is first contacted when
            // a method is called on it.
            return (LVPhasorModule)Activator.GetObject(typeof(LVPhasorModule), "tcp://localhost:" + (9300 + mIndex) + "/LVModule.rem");
        }

        private LVPhasorEmsSerializable Saved()
        {
            LVPhasorEmsSerializable saved = new LVPhasorEmsSerializable();
            // Over remoting, the filled object comes back through the ref argument.
            PublishedModule().GetSettings(ref saved);
            return saved;
        }

        /// <summary>
        /// Saved values that differ from the defaults: E3, I1 and I2 Off, reference I1.
        /// </summary>
        private static LVPhasorEmsSerializable Restorable()
        {
            LVPhasorEmsSerializable s = new LVPhasorEmsSerializable();
            // A ReferencePhasor of 4 is I1, following the same zero-based channel order as in the
            // save test.
            s.VoltDiv = 25; s.CurrentDiv = 1000; s.ReferencePhasor = 4;
            // E3, I1 and I2 are left at the enum's default value.
            s.E1 = s.E2 = s.E4 = s.I3 = s.I4 = OnOffEnumFullText.On;
            s.E1Color = 1; s.E2Color = 2; s.E3Color = 3; s.E4Color = 4; s.I1Color = 5;
            s.I2Color = 6; s.I3Color = 7; s.I4Color = 8; s.BackgroundColor = 9; s.GrapheColor = 10;
            s.WindowLocation = new Point(60, 40);
            s.WindowSize = new Size(520, 680);
            return s;
        }

        private LVPhasorSettings Settings
        {
            get { return (LVPhasorSettings)mApp.Module.Settings; }
        }

        private void OnUi(Action action)
        {
            // Control.Invoke blocks until the action has run on the UI thread and rethrows any
            // exception the action raises.
            mApp.MainForm.Invoke(action);
        }

        /// <summary>
        /// The commands that the DAI controller of this test's module printed.
        /// </summary>
        private string[] Commands()
        {
            // The ": " ending keeps "module 1: " from also matching lines that begin "module 10:
            // ".
            string prefix = "module " + mIndex + ": ";
            lock (ServiceOutput)
            {
                // Console lines end in "\r\n", so splitting on '\n' leaves a '\r' that must be
                // trimmed.
                return ServiceConsole.ToString().Split('\n').Where(l => l.StartsWith(prefix))
                    .Select(l => l.Substring(prefix.Length).TrimEnd('\r')).ToArray();
            }
        }

        private static string[] Inputs(params string[] states)
        {
            // Each state's position becomes the input number: Inputs("On", "Off") gives
            // "SetPhasorInput(0, On)" and "SetPhasorInput(1, Off)".
            return states.Select((state, i) => "SetPhasorInput(" + i + ", " + state + ")").ToArray();
        }

        /// <summary>
        /// Writes the values file: channel i at 50 + i + shift Hz, 10 (i + 1) + shift V or A and
        /// 30 i + shift degrees.
        /// </summary>
        private static void WriteValues(float shift)
        {
            // The invariant culture keeps a decimal point in the file; for shift 0.5, channel 1's
            // line is "51.5 20.5 30.5".
            File.WriteAllLines(ValuesFile, Enumerable.Range(0, 8).Select(i => string.Format(
                CultureInfo.InvariantCulture, "{0} {1} {2}", 50 + i + shift, 10 * (i + 1) + shift, 30 * i + shift)));
        }

        private static string Expected(int i, float shift)
        {
            // Formatting uses the current culture, as the window does; Expected(0, 0) is "E1 50.00
            // Hz 10.00 V 0.0°".
            return string.Format("{0} {1:F2} Hz {2:F2} {3} {4:F1}°", ChannelNames[i], 50 + i + shift,
                10 * (i + 1) + shift, i < 4 ? "V" : "A", 30 * i + shift);
        }

        /// <summary>
        /// The row of a channel in the window's values, or null when it is not listed.
        /// </summary>
        private string Shown(string channel)
        {
            ListView values = (ListView)Field(mApp.MainForm, "mValues");
            return (string)mApp.MainForm.Invoke(new Func<string>(() =>
            {
                // The string indexer looks an item up by its Name and returns null when no item
                // has that name.
                ListViewItem item = values.Items[channel];
                return item == null ? null : string.Join(" ", item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
            }));
        }

        private static object Field(object o, string name)
        {
            // Only instance fields declared on the object's runtime type are found; a wrong name
            // makes GetField return null, so the call throws.
            return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        private static void WaitFor(Func<bool> condition)
        {
            // Polls up to 100 times at 100 ms, about ten seconds, and then returns without
            // failing, leaving the caller's assertion to report the timeout.
            for (int i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(100);
        }

        #endregion Helpers
    }
}
