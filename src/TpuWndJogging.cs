/*
 * Lets the operator choose the mechanical unit, jog mode, coordinate frame, tool, work object and
 * incremental step used for jogging, and keeps those lists in step with changes that arrive as
 * configuration and controller events. TpuActivate disables the view, TpuInitializeData subscribes
 * to the events and posts FillUnits and FillIncrementalSize to the UI thread, and
 * TpuInitializeDataFinished enables the view again; TpuDeinitializeData removes the subscriptions
 * and empties the lists. Instance_UnitChanged swaps the frame subscription kept on
 * m_MechanicalUnit and queues background jobs that read modes, tools and work objects, then hand
 * the results back through BeginInvoke. Every list's cursor handler except the step list's takes
 * motion master when it is not already held, writes the selection, and gives master back in a
 * finally block.
 */
namespace DRAVEVIO.Robotics.Paint.TPU.Screens.Jogging
{
  using DRAVEVIO.Robotics.Paint;
  using DRAVEVIO.Robotics.Paint.Logging;
  using DRAVEVIO.Robotics.Paint.Controller.IRC5;
  using DRAVEVIO.Robotics.Paint.Controller.IRC5.Motion;
  using DRAVEVIO.Robotics.Paint.Controller.IRC5.Rapid;
  using DRAVEVIO.Robotics.Paint.IO.FileServices;
  using DRAVEVIO.Robotics.Paint.Resources;
  using DRAVEVIO.Robotics.Paint.TPU;
  using DRAVEVIO.Robotics.Paint.TPU.Controls;
  using DRAVEVIO.Robotics.Paint.TPU.Controls.Internal;
  using DRAVEVIO.Robotics.Paint.TPU.Controls.Robot;
  using DRAVEVIO.Robotics.Paint.TPU.Controls.TpuShortcutBar;
  using DRAVEVIO.Robotics.Paint.TPU.Resources;
  using DRAVEVIO.Robotics.Paint.TPU.Screens;
  using DRAVEVIO.Robotics.Paint.TPU.Screens.RobotBase;
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Windows.Forms;
  using System.Xml;

  /// <summary>
  /// JOG window class.
  /// </summary>
  public class TpuWndJogging : TpuWindowBaseRobot
  {
    #region Constructors

    /// <summary>
    /// Initialize a new instance of the TpuWndJogging Class.
    /// </summary>
    public TpuWndJogging()
    {
      // Any failure while building the controls or adding the restrictor is logged rather than
      // thrown to whoever creates the window.
      try
      {
        this.InitializeComponent();

        // The state restrictor is added only when the base class supplies a controller, and it is
        // tied to ControllerState.AutoMotors; without a controller this step is skipped.
        if (base.Controller != null)
        {
          this.AddAccessibilityHandler(
            new AccessibilityRestrictorControllerState(
            base.Controller, ControllerState.AutoMotors));
        }
      }
      catch (Exception exc)
      {
        Log.Exception(exc);
      }
    }

    #endregion

    #region Window Integration

    /// <summary>
    /// Tpu initialize.
    /// Should be overriden by inheriting class.
    /// </summary>
    /// <param name="iTpuApplication">
    /// Application instance
    /// </param>
    /// <param name="xmlConfiguration">
    /// Configuration element
    /// </param>
    /// <returns>
    /// True is initialization was successful
    /// </returns>
    protected override bool TpuInitialize(
      ITpuApplication iTpuApplication, XmlNode xmlConfiguration)
    {
      // A failed base initialization ends here with false, before any info text is set.
      if (false == base.TpuInitialize(iTpuApplication, xmlConfiguration))
      {
        return false;
      }

      // Set the controller name as info text
      try
      {
        // The info text is the system name followed by the controller name in parentheses, with no
        // space between them; for example, system "S1" and name "C1" give "S1(C1)".
        System.Text.StringBuilder msg = new System.Text.StringBuilder();
        msg.Append(base.Controller.SystemName);
        msg.Append("(");
        msg.Append(base.Controller.GetName());
        msg.Append(")");
        iTpuApplication.SetInfoText(msg.ToString());
      }
      catch (Exception exc)
      {
        // A failure while building the info text is only logged, and initialization still reports
        // success.
        Log.Exception(exc);
      }

      return true;
    }

    /// <summary>
    /// Tpu activate.
    /// </summary>
    protected override void TpuActivate()
    {
      try
      {
        // The base activation runs first; the view then stays disabled until
        // TpuInitializeDataFinished enables it.
        base.TpuActivate();

        // Disable view when activating because no unit is selected yet 
        this.EnableView(false);
      }
      catch (Exception exc)
      {
        Log.Exception(exc);
      }
    }

    /// <summary>
    /// Tpu initialize data.
    /// </summary>
    /// <returns>
    /// Custom object
    /// </returns>
    protected override object TpuInitializeData()
    {
      // The lists are filled through BeginInvoke so the list boxes are touched on the UI thread.
      // The arguments (the unit list and the name of the current jogging unit) are read here, when
      // the object array is built, not when the posted call runs.
      try
      {
        // Initialize base
        base.TpuInitializeData();

        // Register to get notified when JogModeChanged
        Configuration.Instance.JoggingModeChanged +=
          new Handler<Configuration, Mode>(
          this.Instance_JoggingModeChanged);

        // Get the mechanical units and set the selected one
        this.BeginInvoke(
          new Handler<IList<MechanicalUnit>, string>(this.FillUnits),
          new object[] 
        {
          base.Controller.Motion.MechanicalUnits,
          base.Controller.Motion.Jogging.MechanicalUnit
        });

        // Register to get notified when UnitChanged
        Configuration.Instance.UnitChanged +=
          new Handler<Configuration, MechanicalUnit>(
          this.Instance_UnitChanged);

        // Register to get notified when IncrementalSizeChanged
        base.Controller.Motion.Jogging.IncrementalSizeChanged +=
          new Handler<Jogging, IncrementalSize>(
          this.Jogging_IncrementalSizeChanged);

        // Get the incremental size and set the selected one
        this.BeginInvoke(
          new Handler<DRAVEVIO.Robotics.Paint.Resources.Resources>(
          this.FillIncrementalSize),
          new object[] { TpuWindowBaseRobot.RobotResources });
      }
      catch (Exception exc)
      {
        Log.Exception(exc);
      }

      // TpuInitializeDataFinished receives this value as its data argument.
      return null; // return custom object
    }

    /// <summary>
    /// Tpu initialize data finished.
    /// </summary>
    /// <param name="data">
    /// Custom object
    /// </param>
    protected override void TpuInitializeDataFinished(object data)
    {
      // Runs after TpuInitializeData; enabling the view here undoes the disabling done in
      // TpuActivate.
      try
      {
        // Initialize base
        base.TpuInitializeDataFinished(data);

        // Enable view
        this.EnableView(true);
      }
      catch (Exception exc)
      {
        Log.Exception(exc);
      }
    }

    /// <summary>
    /// Tpu deinitialize data.
    /// </summary>
    protected override void TpuDeinitializeData()
    {
      // Each removal builds a new delegate with the same target and method as the one that was
      // added, and .NET delegate equality makes that remove the original subscription.
      try
      {
        // Deinitialize base
        base.TpuDeinitializeData();

        // Unregister from notification
        Configuration.Instance.JoggingModeChanged -=
          new Handler<Configuration, Mode>(
          this.Instance_JoggingModeChanged);
        Configuration.Instance.UnitChanged -=
          new Handler<Configuration, MechanicalUnit>(
          this.Instance_UnitChanged);
        base.Controller.Motion.Jogging.IncrementalSizeChanged -=
          new Handler<Jogging, IncrementalSize>(
          this.Jogging_IncrementalSizeChanged);
        // The unit's frame handler, added in Instance_UnitChanged, goes too.
        if (null != m_MechanicalUnit)
        {
          // Removing this handler here means a later unit's frame changes can no longer reach
          // lbFrames after the window has been deinitialized.
          m_MechanicalUnit.CoordinateSystemChanged -=
            new Handler<MechanicalUnit, CoordinateSystem>(
            this.m_MechanicalUnit_CoordinateSystemChanged);
        }

        // Clear all lists
        this.lbUnits.Items.Clear();
        this.lbModes.Items.Clear();
        this.lbFrames.Items.Clear();
        this.lbTools.Items.Clear();
        this.lbWObjs.Items.Clear();
        this.lbSteps.Items.Clear();

        // This call has its own try block, so a failure in the position control is logged apart
        // from the rest of the teardown.
        try
        {
          this.tpuRobotPosition.SetMechanicalUnit(null);
        }
        catch (Exception exc)
        {
          Log.Exception(exc);
        }
      }
      catch (Exception exc)
      {
        Log.Exception(exc);
      }
    }

    #endregion

    #region Mechanical Unit UI

    /// <summary>
    /// Fill units.
    /// </summary>
    /// <param name="lstMechanicalUnits">List of mechanical units</param>
    /// <param name="selectedText">Selected text</param>
    private void FillUnits(
      IList<MechanicalUnit> lstMechanicalUnits, string selectedText)
    {
      // Runs on the UI thread through the BeginInvoke call in TpuInitializeData. Only activated
      // units are listed.
      try
      {
        this.lbUnits.Items.Clear();

        foreach (MechanicalUnit unit in lstMechanicalUnits)
        {
          if (unit.Activated)
          {
            // Each item shows the unit name and carries the MechanicalUnit as its tag, which
            // lbUnits_OnCursorChanged reads back.
            this.lbUnits.Items.Add(
              new TpuListBox.TpuListBoxItem(unit.Name, unit));
          }
        }

        // selectedText is the controller's jogging unit name, matched against the item texts,
        // which are unit names.
        this.lbUnits.SelectedText = selectedText;
      }
      catch (Exception exc)
      {
        Log.Exception(exc);
      }
    }

    /// <summary>
    /// Unit changed on the ListBox.
    /// Set unit for jogging.
    /// </summary>
    /// <param name="cursor">
    /// The cursor index
    /// </param>
    private void lbUnits_OnCursorChanged(int cursor)
    {
      // Items hold their MechanicalUnit in Tag. An item without one, or no item, is ignored.
      MechanicalUnit mechanicalUnit =
        this.lbUnits.SelectedItem?.Tag as MechanicalUnit;

      if (null == mechanicalUnit)
      {
        return;
      }

      try
      {
        // reqMaster is true only when motion master is not already held. In that case master is
        // requested now and released afterwards; if it is already held, it is neither requested
        // nor released.
        bool reqMaster = (false == base.Controller.Motion.IsMaster);

        if (reqMaster && false == base.Controller.Motion.RequestMaster())
        {
          Log.Msg(
            Log.Severity.Error,
            this.GetType().ToString() + "::lbUnits_OnCursorChanged(...): " +
            "Failed to get motion master");
          // When the master request fails, the error is logged and the jogging unit stays
          // unchanged.
          return;
        }

        try
        {
          // The unit is set from the entry text at the cursor, which FillUnits made the unit name.
          base.Controller.Motion.Jogging.MechanicalUnit =
            this.lbUnits.GetEntry(cursor);
        }
        catch (Exception exc)
        {
          Log.Exception(exc);
        }
        finally
        {
          // The release sits in finally, so master is returned even when the setter throws.
          if (reqMaster)
          {
            base.Controller.Motion.ReleaseMaster();
          }
        }
      }
      catch (Exception exc)
      {
        Log.Exception(exc);
      }
    }

    /// <summary>
    /// Unit changed.
    /// </summary>
    /// <param name="sender">Sender object</param>
    /// <param name="value">MechanicalUnit object of changed unit</param>
    private void Instance_UnitChanged(Configuration sender, MechanicalUnit value)
    {
      try
      {
        // Events from other threads are posted back to the UI thread with the same arguments, and
        // the handler then runs again there.
        if (this.InvokeRequired)
        {
          this.BeginInvoke(
            new Handler<Configuration, MechanicalUnit>(
            this.Instance_UnitChanged),
            new object[] { sender, value });
          return;
        }

        // Without a sender, nothing is refreshed, not even the mode display.
        if (null == sender)
        {
          return;
        }

        // The mode display is refreshed from sender.JogMode before the unit check, so it updates
        // even when value is null.
        this.Instance_JoggingModeChanged(sender, sender.JogMode);

        if (null == value)
        {
          return;
        }

        
        // The Align shortcut is enabled only for positioners; OnTpuCommand opens the align popup
        // for that shortcut ID.
        this.SetShortcutEnabled(value.Type == UnitType.Positioner, "Align");
        
        // The previous unit's frame handler is removed before the field is replaced. Because of
        // this, choosing the same unit again removes and re-adds the handler instead of
        // subscribing it twice.
        if (null != m_MechanicalUnit)
        {
          m_MechanicalUnit.CoordinateSystemChanged -=
            new Handler<MechanicalUnit, CoordinateSystem>(
            this.m_MechanicalUnit_CoordinateSystemChanged);
        }

        m_MechanicalUnit = value;
        if (null != m_MechanicalUnit)
        {
          this.lbUnits.SelectedText = m_MechanicalUnit.Name;
        }

        try
        {
          this.tpuRobotPosition.SetMechanicalUnit(m_MechanicalUnit);
        }
        catch (Exception exc)
        {
          Log.Exception(exc);
        }

        if (null != m_MechanicalUnit)
        {
          // Only manipulators and positioners get frames, modes, tools and work objects. Any other
          // type falls through to the block that empties and disables those four lists.
          switch (m_MechanicalUnit.Type)
          {
            case UnitType.Manipulator:
            case UnitType.Positioner:
              this.FillFrames();
              // The jog-mode job gets the Configuration sender as its argument. The tool and
              // work-object jobs read m_MechanicalUnit.Task, so the field has to be assigned
              // before these jobs are queued.
              this.QueueJob(
                new TpuGuiBase.WorkHandler(this.GetJogModes), sender);
              this.QueueJob(
                new TpuGuiBase.WorkHandler(this.GetTools), null);
              this.QueueJob(
                new TpuGuiBase.WorkHandler(this.GetWorkobjects), null);
              // The handler is added only for these two types, which matches the removal at the
              // top of the next call and in TpuDeinitializeData.
              m_MechanicalUnit.CoordinateSystemChanged +=
                new Handler<MechanicalUnit, CoordinateSystem>(
                this.m_MechanicalUnit_CoordinateSystemChanged);
              // Returning here skips the disabling block below.
              return;
          }
        }

        // Disable all controls
        this.lbFrames.Items.Clear();
        // For other unit types the four lists are emptied, disabled and repainted, while lbUnits
        // and lbSteps stay as they are. The Fill methods enable each list again when a later unit
        // supplies data for it.
        this.lbFrames.Enabled = false;
        this.lbFrames.TpuInvalidate();
        this.lbModes.Items.Clear();
        this.lbModes.Enabled = false;
        this.lbModes.TpuInvalidate();
        this.lbTools.Items.Clear();
        this.lbTools.Enabled = false;
        this.lbTools.TpuInvalidate();
        this.lbWObjs.Items.Clear();
        this.lbWObjs.Enabled = false;
        this.lbWObjs.TpuInvalidate();
      }
      catch (Exception exc)
      {
        Log.Exception(exc);
      }
    }

    /// <summary>
    /// Looks up the shortcut by name in the window menu and sets its Enabled state; a name that is
    /// not found changes nothing.
    /// </summary>
    private void SetShortcutEnabled(bool value, string tpuShortcutName)
    {
      TpuShortcut shortcut = this.Menu.GetItem(tpuShortcutName);
      if (null != shortcut)
      {
        shortcut.Enabled = value;
      }
    }

    /// <summary>
    /// Mechanical unit changed.
    /// </summary>
    /// <param name="sender">Sender object</param>
    /// <param name="value">Name of mechanical unit</param>
    private void Jogging_MechanicalUnitChanged(Jogging sender, string value)
    {
      // The list text is reassigned only when it differs from the controller's jogging unit name,
      // so a selection that already matches is left alone.
      if (false == this.lbUnits.SelectedText.Equals(
        base.Controller.Motion.Jogging.MechanicalUnit))
      {
        this.lbUnits.SelectedText =
          base.Controller.Motion.Jogging.MechanicalUnit;
      }
    }

    #endregion

    #region Jog Mode UI

    /// <summary>
    /// Get jog modes.
    /// </summary>
    /// <param name="obj">Configuration object</param>
    private void GetJogModes(object obj)
    {
      // Runs as a queued job with the Configuration passed by Instance_UnitChanged; any other
      // argument does nothing. JogModes is read on the job's thread, and the list is filled on the
      // UI thread.
      try
      {
        Configuration conf = obj as Configuration;

        if (null != conf)
        {
          this.BeginInvoke(
            new Handler<List<Mode>>(this.FillJogModes),
            new object[] { conf.JogModes });
        }
      }
      catch (Exception exc)
      {
        Log.Exception(exc);
      }
    }

    /// <summary>
    /// Fill jog modes.
    /// </summary>
    /// <param name="lstModes">List of modes</param>
    private void FillJogModes(List<Mode> lstModes)
    {
      try
      {
        // The list is enabled again here because Instance_UnitChanged may have disabled it for a
        // unit type without modes.
        if (false == this.lbModes.Enabled)
        {
          this.lbModes.Enabled = true;
        }

        this.lbModes.Items.Clear();

        foreach (Mode mode in lstModes)
        {
          // The item text is the localized string for mode.ID. The selection below,
          // Instance_JoggingModeChanged and SetJoystickMapping all select by that same GetString
          // result, so the lookups must stay the same.
          this.lbModes.Items.Add(
            new TpuListBox.TpuListBoxItem(this.GetString(mode.ID), mode));
        }

        this.lbModes.SelectedText =
          this.GetString(Configuration.Instance.JogMode.ID);
      }
      catch (Exception exc)
      {
        Log.Exception(exc);
      }
    }

    /// <summary>
    /// Jog mode changed on the ListBox.
    /// Set jog mode.
    /// </summary>
    /// <param name="cursor">
    /// The cursor index
    /// </param>
    private void lbJogModes_OnCursorChanged(int cursor)
    {
      try
      {
        // No write and no master request happen when the mode at the cursor already matches the
        // configured jog mode.
        if (Configuration.Instance.JogMode !=
          this.lbModes.GetEntryTag<Mode>(cursor))
        {
          bool reqMaster = (false == base.Controller.Motion.IsMaster);

          if (reqMaster && false == base.Controller.Motion.RequestMaster())
          {
            Log.Msg(
              Log.Severity.Error,
              this.GetType().ToString() + "::lbJogModes_OnCursorChanged(...): " +
              "Failed to get motion master");
            return;
          }

          try
          {
            // The new mode is taken from the tag of the entry at the cursor, that is, the Mode
            // object stored by FillJogModes.
            Configuration.Instance.JogMode =
              this.lbModes.GetEntryTag<Mode>(cursor);
          }
          catch (Exception exc)
          {
            Log.Exception(exc);
          }
          finally
          {
            if (reqMaster)
            {
              base.Controller.Motion.ReleaseMaster();
            }
          }
        }
      }
      catch (Exception exc)
      {
        Log.Exception(exc);
      }
    }

    /// <summary>
    /// The JogMode has changed.
    /// Update the GUI to reflect the JogMode change.
    /// </summary>
    /// <param name="sender">Sender object</param>
    /// <param name="value">JogMode object of changed unit</param>
    private void Instance_JoggingModeChanged(
      Configuration sender, Mode value)
    {
      try
      {
        // Update status
        if (this.InvokeRequired)
        {
          this.BeginInvoke(
            new Handler<Configuration, Mode>(
            this.Instance_JoggingModeChanged),
            new object[] { sender, value });
          return;
        }
        // The selection is updated before the joystick labels; SetJoystickMapping sets the same
        // selection again.
        this.lbModes.SelectedText = this.GetString(value.ID);
        this.SetJoystickMapping(value);

      }
      catch (Exception exc)
      {
        Log.Exception(exc);
      }
    }

    private void SetJoystickMapping(Mode mode)
    {
      try
      {
        string[] mappings = mode.JoystickMappingsText;
        // Exactly four mapping texts are expected, in the order joystick 1 up, joystick 1 left,
        // joystick 2 up, joystick 2 left. A null array or any other length, for example three
        // entries, blanks all four labels.
        if (null != mappings && 4 == mappings.Length)
        {
          this.lblJoystick1Up.Text = mappings[0];
          this.lblJoystick1Left.Text = mappings[1];
          this.lblJoystick2Up.Text = mappings[2];
          this.lblJoystick2Left.Text = mappings[3];
        }
        else
        {
          this.lblJoystick1Left.Text = "";
          this.lblJoystick1Up.Text = "";
          this.lblJoystick2Left.Text = "";
          this.lblJoystick2Up.Text = "";
        }
        // The picture, the mode list and the four labels are repainted so the new texts show at
        // once.
        this.pbJoystickMapping.Invalidate();
        this.lbModes.SelectedText = this.GetString(mode.ID);
        this.lbModes.TpuInvalidate();

        this.lblJoystick1Left.Invalidate();
        this.lblJoystick1Up.Invalidate();
        this.lblJoystick2Left.Invalidate();
        this.lblJoystick2Up.Invalidate();
      }
      catch (Exception exc)
      {
        Log.Exception(exc);
      }
    }

    #endregion

    #region Coordinate System (Frame)

    /// <summary>
    /// Fill frames.
    /// </summary>
    private void FillFrames()
    {
      try
      {
        // The method re-posts itself to the UI thread when it is called from another thread, so
        // callers on any thread can use it.
        if (this.InvokeRequired)
        {
          this.BeginInvoke(new Handler(this.FillFrames));
          return;
        }

        if (false == this.lbFrames.Enabled)
        {
          this.lbFrames.Enabled = true;
        }

        this.lbFrames.Items.Clear();

        // The entries are the CoordinateSystem enum values, shown as texts from the robot
        // resources. The selection below converts the configured unit's frame through the same
        // resources, so the texts match.
        this.lbFrames.FillEnumEntries(
          typeof(CoordinateSystem), TpuWindowBaseRobot.RobotResources);

        // The frame is read from Configuration.Instance.Unit, the configured unit, not from
        // m_MechanicalUnit.
        this.lbFrames.SelectedText = TpuWindowBaseRobot.RobotResources.GetString(
          Configuration.Instance.Unit.CoordinateSystem);
      }
      catch (Exception exc)
      {
        Log.Exception(exc);
      }
    }

    /// <summary>
    /// Frames changed on the ListBox.
    /// Set frames for jogging.
    /// </summary>
    /// <param name="cursor">
    /// The cursor index
    /// </param>
    private void lbFrame_OnCursorChanged(int cursor)
    {
      try
      {
        bool reqMaster = (false == base.Controller.Motion.IsMaster);

        if (reqMaster && false == base.Controller.Motion.RequestMaster())
        {
          Log.Msg(
            Log.Severity.Error,
            this.GetType().ToString() + "::lbFrame_OnCursorChanged(...): " +
            "Failed to get motion master");
          return;
        }
        try
        {
          // GetEnumEntry converts the entry at the cursor back to a CoordinateSystem value, which
          // is written to the configured unit.
          Configuration.Instance.Unit.CoordinateSystem =
            this.lbFrames.GetEnumEntry<CoordinateSystem>(cursor);
        }
        catch (Exception exc)
        {
          Log.Exception(exc);
        }
        finally
        {
          if (reqMaster)
          {
            base.Controller.Motion.ReleaseMaster();
          }
        }
      }
      catch (Exception exc)
      {
        Log.Exception(exc);
      }
    }

    /// <summary>
    /// Coordinate system changed.
    /// </summary>
    /// <param name="sender">Sender object</param>
    /// <param name="value">New coordinate system</param>
    private void m_MechanicalUnit_CoordinateSystemChanged(
      MechanicalUnit sender, CoordinateSystem value)
    {
      try
      {
        // This handler is attached only to m_MechanicalUnit, and it is posted to the UI thread the
        // same way as the other event handlers.
        if (this.InvokeRequired)
        {
          this.BeginInvoke(
            new Handler<MechanicalUnit, CoordinateSystem>(
            this.m_MechanicalUnit_CoordinateSystemChanged),
            new object[] { sender, value });
          return;
        }

        // The frame is selected by its resource text, the same text FillFrames used for its
        // entries.
        this.lbFrames.SelectedText =
          TpuWindowBaseRobot.RobotResources.GetString(value);
      }
      catch (Exception exc)
      {
        Log.Exception(exc);
      }
    }

    #endregion

    #region Tool UI

    /// <summary>
    /// Get tools for selected task.
    /// </summary>
    /// <param name="obj">Unused</param>
    private void GetTools(object obj)
    {
      try
      {
        // Runs as a queued job. It reads the variables of the named data type from the task given
        // by m_MechanicalUnit.Task, then hands the list to FillTools on the UI thread.
        this.BeginInvoke(
          new Handler<IList<Variable>>(this.FillTools),
          new object[] 
          {
            base.Controller.Rapid.GetTask(
                m_MechanicalUnit.Task).GetVariables("tooldata")
          });
      }
      catch (Exception exc)
      {
        Log.Exception(exc);
      }
    }

    /// <summary>
    /// Fill tools ListBox.
    /// </summary>
    /// <param name="lstTools">List of tools</param>
    private void FillTools(IList<Variable> lstTools)
    {
      try
      {
        if (false == this.lbTools.Enabled)
        {
          this.lbTools.Enabled = true;
        }

        this.lbTools.Items.Clear();
        // The list is rebuilt from the variables, and the selection follows the configured unit's
        // tool name.
        this.lbTools.SetDataSource(lstTools);

        this.lbTools.SelectedText =
          Configuration.Instance.Unit.Tool;
      }
      catch (Exception exc)
      {
        Log.Exception(exc);
      }
    }

    /// <summary>
    /// Tool changed on the ListBox.
    /// Set tool for jogging.
    /// </summary>
    /// <param name="cursor">
    /// The cursor index
    /// </param>
    private void lbTools_OnCursorChanged(int cursor)
    {
      try
      {
        bool reqMaster = (false == base.Controller.Motion.IsMaster);

        if (reqMaster && false == base.Controller.Motion.RequestMaster())
        {
          Log.Msg(
            Log.Severity.Error,
            this.GetType().ToString() + "::lbTools_OnCursorChanged(...): " +
            "Failed to get motion master");
          return;
        }

        try
        {
          // The tool is stored as the entry text at the cursor, the same form of value FillTools
          // selects by.
          Configuration.Instance.Unit.Tool =
            this.lbTools.GetEntry(cursor);
        }
        catch (Exception exc)
        {
          Log.Exception(exc);
        }
        finally
        {
          if (reqMaster)
          {
            base.Controller.Motion.ReleaseMaster();
          }
        }
      }
      catch (Exception exc)
      {
        Log.Exception(exc);
      }
    }

    #endregion

    #region Workobject UI

    /// <summary>
    /// Get workobjects for selected task.
    /// </summary>
    /// <param name="obj">Unused</param>
    private void GetWorkobjects(object obj)
    {
      try
      {
        // Works like GetTools but asks the unit's task for the work-object data type.
        this.BeginInvoke(
          new Handler<IList<Variable>>(this.FillWorkobjects),
          new object[] 
          {
            base.Controller.Rapid.GetTask(
                m_MechanicalUnit.Task).GetVariables("wobjdata")
          });
      }
      catch (Exception exc)
      {
        Log.Exception(exc);
      }
    }

    /// <summary>
    /// Fill workobjects ListBox.
    /// </summary>
    /// <param name="lstWorkobjects">List of workobjects</param>
    private void FillWorkobjects(IList<Variable> lstWorkobjects)
    {
      try
      {
        if (false == this.lbWObjs.Enabled)
        {
          this.lbWObjs.Enabled = true;
        }

        this.lbWObjs.Items.Clear();
        // The list is rebuilt from the variables, and the selection follows the configured unit's
        // work-object name.
        this.lbWObjs.SetDataSource(lstWorkobjects);

        this.lbWObjs.SelectedText =
          Configuration.Instance.Unit.Workobject;
      }
      catch (Exception exc)
      {
        Log.Exception(exc);
      }
    }

    /// <summary>
    /// Workobject changed on the ListBox.
    /// Set workobject for jogging.
    /// </summary>
    /// <param name="cursor">
    /// The cursor index
    /// </param>
    private void lbWObjs_OnCursorChanged(int cursor)
    {
      try
      {
        bool reqMaster = (false == base.Controller.Motion.IsMaster);

        if (reqMaster && false == base.Controller.Motion.RequestMaster())
        {
          Log.Msg(
            Log.Severity.Error,
            this.GetType().ToString() + "::lbWObjs_OnCursorChanged(...): " +
            "Failed to get motion master");
          return;
        }

        try
        {
          // The work object is stored as the entry text at the cursor, matching the form that
          // FillWorkobjects selects by.
          Configuration.Instance.Unit.Workobject =
            this.lbWObjs.GetEntry(cursor);
        }
        catch (Exception exc)
        {
          Log.Exception(exc);
        }
        finally
        {
          if (reqMaster)
          {
            base.Controller.Motion.ReleaseMaster();
          }
        }
      }
      catch (Exception exc)
      {
        Log.Exception(exc);
      }
    }

    #endregion

    #region Incremental UI

    /// <summary>
    /// Fill incremental size.
    /// </summary>
    private void FillIncrementalSize(DRAVEVIO.Robotics.Paint.Resources.Resources resources)
    {
      try
      {
        // The step list is not disabled by Instance_UnitChanged, so this usually finds it already
        // enabled.
        if (false == this.lbSteps.Enabled)
        {
          this.lbSteps.Enabled = true;
        }

        this.lbSteps.Items.Clear();

        // The entries come from the IncrementalSize enum, with texts from the resources passed by
        // TpuInitializeData. The selection below uses the same resources to convert the
        // controller's current size.
        this.lbSteps.FillEnumEntries(typeof(IncrementalSize), resources);

        this.lbSteps.SelectedText =
          resources.GetString(base.Controller.Motion.Jogging.IncrementalSize);
        this.lbSteps.TpuInvalidate();
      }
      catch (Exception exc)
      {
        Log.Exception(exc);
      }
    }

    /// <summary>
    /// IncrementalSize has changed.
    /// </summary>
    /// <param name="sender">Sender object</param>
    /// <param name="value">Incremental size</param>
    private void Jogging_IncrementalSizeChanged(
      Jogging sender, IncrementalSize value)
    {
      try
      {
        // Update status
        if (this.InvokeRequired)
        {
          this.BeginInvoke(
            new Handler<Jogging, IncrementalSize>(
            this.Jogging_IncrementalSizeChanged),
            new object[] { sender, value });
          return;
        }

        // The selection is set by enum value, not by text as most of the other lists do.
        this.lbSteps.SetEnumSelection(value);
        this.lbSteps.TpuInvalidate();
      }
      catch (Exception exc)
      {
        Log.Exception(exc);
      }
    }

    /// <summary>
    /// Incremental size changed on the ListBox.
    /// Set incremental size for jogging.
    /// </summary>
    /// <param name="cursor">The cursor index</param>
    private void lbIncrementalSize_OnCursorChanged(int cursor)
    {
      try
      {
        // Unlike the other lists, this writes the size without requesting motion master. The list
        // is then reselected from the size read back from the controller after the write.
        base.Controller.Motion.Jogging.IncrementalSize =
          this.lbSteps.GetEnumEntry<IncrementalSize>(cursor);
        this.lbSteps.SetEnumSelection(base.Controller.Motion.Jogging.IncrementalSize);
      }
      catch (Exception exc)
      {
        Log.Exception(exc);
      }
    }

    #endregion

    #region Command Handler

    /// <summary>
    /// Tpu command.
    /// </summary>
    /// <param name="sender">TpuShortcut object</param>
    public override void OnTpuCommand(TpuShortcut sender)
    {
      // The base class handles the command first. Only the "Align" ID gets extra handling here;
      // any other ID does nothing more.
      base.OnTpuCommand(sender);
      switch (sender.ID)
      {
        case "Align":
          this.TpuShowPopup(new TpuPopupAlign());
          break;
      }
    }

    #endregion

    #region Private members

    /// <summary>
    /// Releases the unmanaged resources used by the Control and its child
    /// controls and optionally releases the managed resources.
    /// </summary>
    /// <param name="disposing">
    /// True if managed and unmanaged resources should be disposed;
    /// otherwise, false
    /// </param>
    protected override void Dispose(bool disposing)
    {
      // The container is disposed only on an explicit dispose, and only if one was assigned.
      if (disposing && null != this.components)
      {
        this.components.Dispose();
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// This method is required for Windows Forms designer support.
    /// Do not change the method contents inside the source code editor.
    /// The Form Editor is the only permitted way to modify this method.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TpuWndJogging));
      this.tpuPictureBox1 = new DRAVEVIO.Robotics.Paint.TPU.Controls.TpuPictureBox();
      this.pbJoystickMapping = new DRAVEVIO.Robotics.Paint.TPU.Controls.TpuPictureBox();
      this.lbWObjs = new DRAVEVIO.Robotics.Paint.TPU.Controls.Robot.TpuDataListBox();
      this.lbTools = new DRAVEVIO.Robotics.Paint.TPU.Controls.Robot.TpuDataListBox();
      this.lblStep = new DRAVEVIO.Robotics.Paint.TPU.Controls.TpuLabel();
      this.lblWObj = new DRAVEVIO.Robotics.Paint.TPU.Controls.TpuLabel();
      this.lbModes = new DRAVEVIO.Robotics.Paint.TPU.Controls.TpuListBox();
      this.lbSteps = new DRAVEVIO.Robotics.Paint.TPU.Controls.TpuListBox();
      this.lbFrames = new DRAVEVIO.Robotics.Paint.TPU.Controls.TpuListBox();
      this.lblTool = new DRAVEVIO.Robotics.Paint.TPU.Controls.TpuLabel();
      this.lblMode = new DRAVEVIO.Robotics.Paint.TPU.Controls.TpuLabel();
      this.lblFrame = new DRAVEVIO.Robotics.Paint.TPU.Controls.TpuLabel();
      this.lbUnits = new DRAVEVIO.Robotics.Paint.TPU.Controls.TpuListBox();
      this.lblJoystick2Up = new DRAVEVIO.Robotics.Paint.TPU.Controls.TpuLabel();
      this.lblJoystick2Left = new DRAVEVIO.Robotics.Paint.TPU.Controls.TpuLabel();
      this.lblJoystick1Up = new DRAVEVIO.Robotics.Paint.TPU.Controls.TpuLabel();
      this.lblJoystick1Left = new DRAVEVIO.Robotics.Paint.TPU.Controls.TpuLabel();
      this.lblUnit = new DRAVEVIO.Robotics.Paint.TPU.Controls.TpuLabel();
      this.tpuRectangle1 = new DRAVEVIO.Robotics.Paint.TPU.Controls.TpuRectangle();
      this.tpuRobotPosition = new DRAVEVIO.Robotics.Paint.TPU.Controls.Robot.TpuRobotPosition();
      this.SuspendLayout();
      // 
      // tpuPictureBox1
      // 
      this.tpuPictureBox1.BackColor = System.Drawing.Color.White;
      this.tpuPictureBox1.DoubleBuffered = false;
      this.tpuPictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("JoystickMapping")));
      this.tpuPictureBox1.Location = new System.Drawing.Point(286, 160);
      this.tpuPictureBox1.Name = "tpuPictureBox1";
      this.tpuPictureBox1.Scale = true;
      this.tpuPictureBox1.Size = new System.Drawing.Size(24, 24);
      this.tpuPictureBox1.TabIndex = 17;
      this.tpuPictureBox1.Transparent = false;
      // 
      // pbJoystickMapping
      // 
      this.pbJoystickMapping.BackColor = System.Drawing.Color.White;
      this.pbJoystickMapping.DoubleBuffered = false;
      this.pbJoystickMapping.Image = ((System.Drawing.Image)(resources.GetObject("JoystickMapping")));
      this.pbJoystickMapping.Location = new System.Drawing.Point(237, 160);
      this.pbJoystickMapping.Name = "pbJoystickMapping";
      this.pbJoystickMapping.Scale = true;
      this.pbJoystickMapping.Size = new System.Drawing.Size(24, 24);
      this.pbJoystickMapping.TabIndex = 14;
      this.pbJoystickMapping.Transparent = false;
      // 
      // lbWObjs
      // 
      this.lbWObjs.DoubleBuffered = false;
      this.lbWObjs.Location = new System.Drawing.Point(62, 108);
      this.lbWObjs.Name = "lbWObjs";
      this.lbWObjs.SelectedText = "";
      this.lbWObjs.Size = new System.Drawing.Size(144, 20);
      this.lbWObjs.TabIndex = 9;
      this.lbWObjs.Transparent = false;
      this.lbWObjs.OnCursorChanged += new DRAVEVIO.Robotics.Paint.TPU.Controls.TpuListBox.TpuListBox_OnCursorChanged(this.lbWObjs_OnCursorChanged);
      // 
      // lbTools
      // 
      this.lbTools.DoubleBuffered = false;
      this.lbTools.Location = new System.Drawing.Point(62, 82);
      this.lbTools.Name = "lbTools";
      this.lbTools.SelectedText = "";
      this.lbTools.Size = new System.Drawing.Size(144, 20);
      this.lbTools.TabIndex = 7;
      this.lbTools.Transparent = false;
      this.lbTools.OnCursorChanged += new DRAVEVIO.Robotics.Paint.TPU.Controls.TpuListBox.TpuListBox_OnCursorChanged(this.lbTools_OnCursorChanged);
      // 
      // lblStep
      // 
      this.lblStep.BackColor = System.Drawing.Color.WhiteSmoke;
      this.lblStep.DoubleBuffered = true;
      this.lblStep.Location = new System.Drawing.Point(3, 134);
      this.lblStep.Name = "lblStep";
      this.lblStep.Size = new System.Drawing.Size(53, 20);
      this.lblStep.TabIndex = 10;
      this.lblStep.Text = "Step:";
      this.lblStep.Transparent = true;
      // 
      // lblWObj
      // 
      this.lblWObj.BackColor = System.Drawing.Color.WhiteSmoke;
      this.lblWObj.DoubleBuffered = true;
      this.lblWObj.Location = new System.Drawing.Point(3, 108);
      this.lblWObj.Name = "lblWObj";
      this.lblWObj.Size = new System.Drawing.Size(53, 20);
      this.lblWObj.TabIndex = 8;
      this.lblWObj.Text = "WObj:";
      this.lblWObj.Transparent = true;
      // 
      // lbModes
      // 
      this.lbModes.DoubleBuffered = true;
      this.lbModes.Location = new System.Drawing.Point(62, 30);
      this.lbModes.Name = "lbModes";
      this.lbModes.SelectedText = "";
      this.lbModes.Size = new System.Drawing.Size(144, 20);
      this.lbModes.TabIndex = 3;
      this.lbModes.Transparent = false;
      this.lbModes.OnCursorChanged += new DRAVEVIO.Robotics.Paint.TPU.Controls.TpuListBox.TpuListBox_OnCursorChanged(this.lbJogModes_OnCursorChanged);
      // 
      // lbSteps
      // 
      this.lbSteps.DoubleBuffered = true;
      this.lbSteps.Location = new System.Drawing.Point(62, 134);
      this.lbSteps.Name = "lbSteps";
      this.lbSteps.SelectedText = "";
      this.lbSteps.Size = new System.Drawing.Size(144, 20);
      this.lbSteps.TabIndex = 11;
      this.lbSteps.Transparent = false;
      this.lbSteps.OnCursorChanged += new DRAVEVIO.Robotics.Paint.TPU.Controls.TpuListBox.TpuListBox_OnCursorChanged(this.lbIncrementalSize_OnCursorChanged);
      // 
      // lbFrames
      // 
      this.lbFrames.DoubleBuffered = true;
      this.lbFrames.Location = new System.Drawing.Point(62, 56);
      this.lbFrames.Name = "lbFrames";
      this.lbFrames.SelectedText = "";
      this.lbFrames.Size = new System.Drawing.Size(144, 20);
      this.lbFrames.TabIndex = 5;
      this.lbFrames.Transparent = false;
      this.lbFrames.OnCursorChanged += new DRAVEVIO.Robotics.Paint.TPU.Controls.TpuListBox.TpuListBox_OnCursorChanged(this.lbFrame_OnCursorChanged);
      // 
      // lblTool
      // 
      this.lblTool.BackColor = System.Drawing.Color.WhiteSmoke;
      this.lblTool.DoubleBuffered = true;
      this.lblTool.Location = new System.Drawing.Point(3, 82);
      this.lblTool.Name = "lblTool";
      this.lblTool.Size = new System.Drawing.Size(53, 20);
      this.lblTool.TabIndex = 6;
      this.lblTool.Text = "Tool:";
      this.lblTool.Transparent = true;
      // 
      // lblMode
      // 
      this.lblMode.BackColor = System.Drawing.Color.WhiteSmoke;
      this.lblMode.DoubleBuffered = true;
      this.lblMode.Location = new System.Drawing.Point(3, 30);
      this.lblMode.Name = "lblMode";
      this.lblMode.Size = new System.Drawing.Size(53, 20);
      this.lblMode.TabIndex = 2;
      this.lblMode.Text = "Mode:";
      this.lblMode.Transparent = true;
      // 
      // lblFrame
      // 
      this.lblFrame.BackColor = System.Drawing.Color.WhiteSmoke;
      this.lblFrame.DoubleBuffered = true;
      this.lblFrame.Location = new System.Drawing.Point(3, 56);
      this.lblFrame.Name = "lblFrame";
      this.lblFrame.Size = new System.Drawing.Size(53, 20);
      this.lblFrame.TabIndex = 4;
      this.lblFrame.Text = "Frame:";
      this.lblFrame.Transparent = true;
      // 
      // lbUnits
      // 
      this.lbUnits.DoubleBuffered = true;
      this.lbUnits.Location = new System.Drawing.Point(62, 4);
      this.lbUnits.Name = "lbUnits";
      this.lbUnits.SelectedText = "";
      this.lbUnits.Size = new System.Drawing.Size(144, 20);
      this.lbUnits.TabIndex = 1;
      this.lbUnits.Transparent = false;
      this.lbUnits.OnCursorChanged += new DRAVEVIO.Robotics.Paint.TPU.Controls.TpuListBox.TpuListBox_OnCursorChanged(this.lbUnits_OnCursorChanged);
      // 
      // lblJoystick2Up
      // 
      this.lblJoystick2Up.Alignment = System.Drawing.StringAlignment.Center;
      this.lblJoystick2Up.BackColor = System.Drawing.Color.White;
      this.lblJoystick2Up.DoubleBuffered = true;
      this.lblJoystick2Up.LineAlignment = System.Drawing.StringAlignment.Far;
      this.lblJoystick2Up.Location = new System.Drawing.Point(292, 145);
      this.lblJoystick2Up.Name = "lblJoystick2Up";
      this.lblJoystick2Up.Size = new System.Drawing.Size(16, 16);
      this.lblJoystick2Up.TabIndex = 19;
      this.lblJoystick2Up.Transparent = false;
      // 
      // lblJoystick2Left
      // 
      this.lblJoystick2Left.Alignment = System.Drawing.StringAlignment.Far;
      this.lblJoystick2Left.BackColor = System.Drawing.Color.White;
      this.lblJoystick2Left.DoubleBuffered = true;
      this.lblJoystick2Left.LineAlignment = System.Drawing.StringAlignment.Center;
      this.lblJoystick2Left.Location = new System.Drawing.Point(270, 166);
      this.lblJoystick2Left.Name = "lblJoystick2Left";
      this.lblJoystick2Left.Size = new System.Drawing.Size(16, 16);
      this.lblJoystick2Left.TabIndex = 18;
      this.lblJoystick2Left.Transparent = false;
      // 
      // lblJoystick1Up
      // 
      this.lblJoystick1Up.Alignment = System.Drawing.StringAlignment.Center;
      this.lblJoystick1Up.BackColor = System.Drawing.Color.White;
      this.lblJoystick1Up.DoubleBuffered = true;
      this.lblJoystick1Up.LineAlignment = System.Drawing.StringAlignment.Far;
      this.lblJoystick1Up.Location = new System.Drawing.Point(243, 145);
      this.lblJoystick1Up.Name = "lblJoystick1Up";
      this.lblJoystick1Up.Size = new System.Drawing.Size(16, 16);
      this.lblJoystick1Up.TabIndex = 16;
      this.lblJoystick1Up.Transparent = false;
      // 
      // lblJoystick1Left
      // 
      this.lblJoystick1Left.Alignment = System.Drawing.StringAlignment.Far;
      this.lblJoystick1Left.BackColor = System.Drawing.Color.White;
      this.lblJoystick1Left.DoubleBuffered = true;
      this.lblJoystick1Left.LineAlignment = System.Drawing.StringAlignment.Center;
      this.lblJoystick1Left.Location = new System.Drawing.Point(221, 166);
      this.lblJoystick1Left.Name = "lblJoystick1Left";
      this.lblJoystick1Left.Size = new System.Drawing.Size(16, 16);
      this.lblJoystick1Left.TabIndex = 15;
      this.lblJoystick1Left.Transparent = false;
      // 
      // lblUnit
      // 
      this.lblUnit.BackColor = System.Drawing.Color.WhiteSmoke;
      this.lblUnit.DoubleBuffered = true;
      this.lblUnit.Location = new System.Drawing.Point(3, 4);
      this.lblUnit.Name = "lblUnit";
      this.lblUnit.Size = new System.Drawing.Size(53, 20);
      this.lblUnit.TabIndex = 0;
      this.lblUnit.Text = "Unit:";
      this.lblUnit.Transparent = true;
      // 
      // tpuRectangle1
      // 
      this.tpuRectangle1.BackColor = System.Drawing.Color.White;
      this.tpuRectangle1.Color = System.Drawing.Color.Black;
      this.tpuRectangle1.DoubleBuffered = true;
      this.tpuRectangle1.Location = new System.Drawing.Point(212, 141);
      this.tpuRectangle1.Name = "tpuRectangle1";
      this.tpuRectangle1.Size = new System.Drawing.Size(105, 48);
      this.tpuRectangle1.Style = DRAVEVIO.Robotics.Paint.TPU.Controls.RectangleStyle.Lowered;
      this.tpuRectangle1.TabIndex = 13;
      this.tpuRectangle1.Transparent = true;
      // 
      // tpuRobotPosition
      // 
      this.tpuRobotPosition.DoubleBuffered = true;
      this.tpuRobotPosition.Location = new System.Drawing.Point(212, 4);
      this.tpuRobotPosition.Name = "tpuSmallRobotPosition";
      this.tpuRobotPosition.Size = new System.Drawing.Size(103, 131);
      this.tpuRobotPosition.TabIndex = 12;
      this.tpuRobotPosition.Transparent = true;
      // 
      // TpuWndJogging
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.BackColor = System.Drawing.Color.WhiteSmoke;
      this.Controls.Add(this.lbWObjs);
      this.Controls.Add(this.lbTools);
      this.Controls.Add(this.lbModes);
      this.Controls.Add(this.lbSteps);
      this.Controls.Add(this.lbFrames);
      this.Controls.Add(this.lbUnits);
      this.Controls.Add(this.tpuPictureBox1);
      this.Controls.Add(this.pbJoystickMapping);
      this.Controls.Add(this.lblStep);
      this.Controls.Add(this.lblWObj);
      this.Controls.Add(this.lblTool);
      this.Controls.Add(this.lblMode);
      this.Controls.Add(this.lblFrame);
      this.Controls.Add(this.lblJoystick2Up);
      this.Controls.Add(this.lblJoystick2Left);
      this.Controls.Add(this.lblJoystick1Up);
      this.Controls.Add(this.lblJoystick1Left);
      this.Controls.Add(this.lblUnit);
      this.Controls.Add(this.tpuRectangle1);
      this.Controls.Add(this.tpuRobotPosition);
      this.Name = "TpuWndJogging";
      this.Size = new System.Drawing.Size(320, 192);
      this.ResumeLayout(false);
    }

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;

    private TpuLabel lblUnit;

    private TpuListBox lbUnits;

    private TpuLabel lblFrame;

    private TpuListBox lbFrames;

    private TpuLabel lblTool;

    private TpuDataListBox lbTools;

    private TpuLabel lblWObj;

    private TpuDataListBox lbWObjs;

    private TpuLabel lblMode;

    private TpuListBox lbModes;

    private TpuLabel lblStep;

    private TpuListBox lbSteps;

    private TpuRobotPosition tpuRobotPosition;

    /// <summary>
    /// Repainted together with the four joystick labels whenever the jog mode changes.
    /// </summary>
    private TpuPictureBox pbJoystickMapping;

    private TpuPictureBox tpuPictureBox1;

    /// <summary>
    /// The four joystick labels sit around the two joystick pictures and show the texts set by
    /// SetJoystickMapping.
    /// </summary>
    private TpuLabel lblJoystick1Left;

    private TpuLabel lblJoystick2Left;

    private TpuLabel lblJoystick2Up;

    private TpuLabel lblJoystick1Up;

    private TpuRectangle tpuRectangle1;

    /// <summary>
    /// Holds the unit last applied by Instance_UnitChanged. For manipulators and positioners it
    /// carries the frame-change subscription, and GetTools and GetWorkobjects read its Task.
    /// </summary>
    private MechanicalUnit m_MechanicalUnit;

    #endregion
  }
}
