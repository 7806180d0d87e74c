using System;
using System.Reflection;
using System.Windows.Forms;
using Framework.Lib;
using Framework.baInterfaces;
using Framework.UI.baController;
using System.Drawing;

namespace Framework.UI.baWinControls
{
	public class baButton : System.Windows.Forms.Button, IButton
	{
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public baButton(System.ComponentModel.IContainer container)
		{
      try
      {
        ///
        /// Erforderlich für die Unterstützung des Windows Forms-Designer
        ///
        container.Add(this);
        InitializeComponent();
      }
      catch(Exception err)
      {
        throw new baException(err, MethodInfo.GetCurrentMethod());
      }
    }
    public baButton()
    {
      try
      {
        ///
        /// Erforderlich für die Unterstützung des Windows Forms-Designer
        ///
        InitializeComponent();
      }
      catch(Exception err)
      {
        throw new baException(err, MethodInfo.GetCurrentMethod());
      }
    }

		/// <summary> 
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
		}
		#endregion

    Point IButton.Location
    {
      get
      {
        return this.Location;
      }
      set
      {
        this.Location=value;
      }
    }
    bool IButton.Enabled
    {
      get
      {
        return this.Enabled;
      }
      set
      {
        this.Enabled=value;
      }
    }
    string IButton.Name
    {
      get
      {
        return this.Name;
      }
      set
      {
        this.Name=value;
      }
    }
    event EventHandler IButton.Click
    {
      add
      {
        this.Click+=value;
      }
      remove
      {
        this.Click-=value;
      }
    }
  }
}
