/*
 * Base user control for option pages: it sets the Tahoma font, exposes an id and a position, and
 * offers empty virtual hooks for loading, applying, discarding and validating settings. Whenever
 * the parent changes, it reloads the controls through LoadToControls and keeps the loading flag
 * true only for the length of that call.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
   public class BaseOptionsControl : UserControl, IOptionPage
   {
      #region Fields

      protected string id;
      protected bool loading = false;
      /// <summary>
      /// Starts at -1 and is returned unchanged by Position unless a subclass assigns it.
      /// </summary>
      protected int position = -1;

      #endregion

      #region ClekClass Methods

      public BaseOptionsControl()
      {
         this.Font = WinUtils.FontTahoma;
      }

      public string Id
      {
         get
         {
            return id;
         }
      }

      public int Position
      {
         get
         {
            return position;
         }
      }

      public virtual void  LoadToControls()
      {
      }

      public virtual void  ApplyChanges()
      {
      }

      public virtual void  DiscardChanges()
      {
      }

      public virtual void  ValidateControls()
      {
      }

      #endregion

      #region Component Designer generated code
      private void InitializeComponent()
      {
         this.SuspendLayout();
         // 
         // BaseOptionsControl
         // 
         this.Name = "BaseOptionsControl";
         this.Size = new System.Drawing.Size(400, 271);
         this.ResumeLayout(false);

      }
      #endregion

      /// <summary>
      /// Runs on every parent change, removal included, so LoadToControls runs again each time the
      /// page is re-parented.
      /// </summary>
      protected override void OnParentChanged(EventArgs e)
      {
         base.OnParentChanged(e);
         loading = true;
         LoadToControls();
         loading = false;
      }      
   }
}
