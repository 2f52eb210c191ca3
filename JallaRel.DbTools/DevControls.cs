/*
 * Adapts MySQL large-object values to DevExpress lob editors. MySqlLob and MySqlBinaryData hold a
 * stored value, turning incoming strings or byte arrays into MySqlText, MySqlBlob or
 * MySqlBinaryString wrappers and reporting DBNull when empty. MySqlLobEditInfo builds three editor
 * class infos (binary, blob, clob) once, in its static constructor, and each info creates its own
 * lob data object. The repository items and edit controls all hand back the matching shared info,
 * so editor names, editor types and repository types are tied together in those infos and must
 * change together.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Registrator;
using JallaRel.MySql;

namespace JallaRel.DbTools
{
   // Lobs
   internal class MySqlLob : Lob
   {
      /// <summary>
      /// binary decides which wrapper Content builds from strings or byte arrays: MySqlBlob when
      /// true, MySqlText when false.
      /// </summary>
      public MySqlLob(bool binary) : base(binary)
      { 
      }

      public override object Value
      {
         // Gives DBNull when Content is null, hands back a MySqlBlob or MySqlText wrapper itself
         // rather than its inner value, and leaves any other content to Lob.Value.
         get
         {
            if (Content == null)
            {
               return DBNull.Value;
            }

            if (content is MySqlBlob || content is MySqlText)
            {
               return content;
            }

            return base.Value;
         }

         set
         {
            // Object != compares references, so assigning the currently stored wrapper back skips
            // base.Value entirely.
            if (content != value)
            {
               base.Value = value;
            }
         }
      }

      protected override object Content
      {
         get
         {
            // Unwraps to the wrapper's inner Value, choosing MySqlText when not binary and
            // MySqlBlob when binary; non-wrapper content is returned unchanged.
            if (content is MySqlBlob || content is MySqlText)
            {
               if (!binary)
               {
                  return (content as MySqlText).Value;
               }
               else
               {
                  return (content as MySqlBlob).Value;
               }
            }
            else
               return content;
         }

         set
         {
            // Null is turned into DBNull, so a set never leaves content null.
            if (value == null)
            {
               value = DBNull.Value;
            }

            if (value is DBNull)
            {
               content = value;
            }
            else if (!(value is MySqlText || value is MySqlBlob))
            {
               // Se não for objeto MySqlLob, converte para objetos do tipo especificico
               if (value is string)
               {
                  if (!binary)
                  {
                     content = new MySqlText((string)value);
                  }
                  else
                  {
                     content = new MySqlBlob(System.Text.Encoding.Default.GetBytes((string)value));
                  }
               }
               else
               {
                  // Any value that is not a string, DBNull or wrapper is cast to byte[]; a value
                  // of another type throws InvalidCastException here.
                  if (!binary)
                  {
                     content = new MySqlText(System.Text.Encoding.Default.GetString((byte[])value));
                  }
                  else
                  {
                     content = new MySqlBlob((byte[])value);
                  }
               }
            }
            else
            {
               content = value;
            }
         }
      }
   }

   /// <summary>
   /// Always binary; wraps its bytes in MySqlBinaryString and inherits the Value setter from Lob.
   /// </summary>
   internal class MySqlBinaryData : Lob
   {
      public MySqlBinaryData()
         : base(true)
      {
      }

      public override object Value
      {
         get
         {
            if (Content == null)
            {
               return DBNull.Value;

            }

            // Returns the stored object itself (usually the MySqlBinaryString wrapper), not its
            // bytes.
            return content;
         }
      }

      protected override object Content
      {
         get
         {
            // Null and DBNull pass through; any other content is treated as a MySqlBinaryString
            // and its Value is returned.
            if (content == null || content is DBNull)
            {
               return content;
            }

            return ((MySqlBinaryString)content).Value;
         }

         set
         {
            // Strings are encoded with Encoding.Default before wrapping and byte arrays are
            // wrapped directly; other objects, an existing MySqlBinaryString included, are stored
            // unchanged.
            if (value == null || value is DBNull)
            {
               content = DBNull.Value;
            }
            else if (value is string || value is byte[])
            {
               MySqlBinaryString obj;

               if (value is string)
               {
                  obj = new MySqlBinaryString(System.Text.Encoding.Default.GetBytes((string)value));
               }
               else
               {
                  obj = new MySqlBinaryString((byte[])value);
               }

               content = obj;
            }
            else
            {
               content = value;
            }
         }
      }	

      /// <summary>
      /// A MySqlBinaryString skips Lob.SetValue: it is stored through Content, size becomes its
      /// Length, the format is detected from its bytes, and OnValueChanged is called last so
      /// listeners see the updated size and format. All other values go to the base.
      /// </summary>
      protected override void SetValue(object val)
      {
         if (val is MySqlBinaryString)
         {
            MySqlBinaryString str = (MySqlBinaryString)val;
            Content = str;
            size = str.Length;
            detectedFormat = LobFormatDetector.Detect(str.Value);
            OnValueChanged();
         }
         else
         {
            base.SetValue(val);
         }
      }
   }

   #region LobEdits

   /// <summary>
   /// The editor name here must match the name given to the binary info in MySqlLobEditInfo.
   /// </summary>
   internal class RepositoryItemMySqlBinaryEdit : RepositoryItemBlobEdit
   {		
      public override string EditorTypeName 
      { 
         get 
         { 
            return "MySqlBinaryEdit"; 
         } 
      }

      protected override EditorClassInfo EditorClassInfo
      {
         get 
         { 
            return MySqlLobEditInfo.BinaryInfo; 
         }
      }
   }

   internal class RepositoryItemMySqlBlobEdit : RepositoryItemBlobEdit
   {
      public override string EditorTypeName 
      { 
         get 
         { 
            return "MySqlBlobEdit"; 
         } 
      }

      protected override EditorClassInfo EditorClassInfo
      {
         get 
         { 
            return MySqlLobEditInfo.BlobInfo; 
         }
      }	
   }

   internal class RepositoryItemMySqlClobEdit : RepositoryItemClobEdit
   {
      public override string EditorTypeName 
      { 
         get 
         { 
            return "MySqlClobEdit"; 
         } 
      }

      protected override EditorClassInfo EditorClassInfo
      {
         get 
         { 
            return MySqlLobEditInfo.ClobInfo; 
         }
      }

      /// <summary>
      /// Hides the text-entry part of the editor for clob cells.
      /// </summary>
      public override TextEditStyles TextEditStyle
      {
         get 
         { 
            return TextEditStyles.HideTextEditor; 
         }
      }
   }

   public class MySqlLobEditPainter : LobEditPainter 
   {
      public MySqlLobEditPainter(Image img) : base(img) { }

      /// <summary>
      /// Draws the icon for every view info, whatever the base painter would decide; only the blob
      /// info uses this painter.
      /// </summary>
      protected override bool NeedDrawIcon(BaseEditViewInfo vi)
      {
         return true;
      }	
   }

   public class MySqlLobEditInfo
   {
      // EditClassInfo
      private static MySqlBinaryEditorClassInfo     binaryInfo;
      private static MySqlLobEditorClassInfo    blobInfo;
      private static MySqlLobEditorClassInfo    clobInfo;

      /// <summary>
      /// Runs once before first use. The first image is shared by the binary and blob infos, and
      /// the clob info gets a second one. The binary info uses ClobEditViewInfo with the plain
      /// LobEditPainter, while the blob info uses BlobEditViewInfo with MySqlLobEditPainter.
      /// </summary>
      static MySqlLobEditInfo()
      {
         System.Drawing.Image img = ServiceManager.ImageRepository.GetImage(1014);
         binaryInfo = new MySqlBinaryEditorClassInfo(
            "MySqlBinaryEdit", typeof(MySqlBinaryEdit), typeof(RepositoryItemMySqlBinaryEdit), typeof(ClobEditViewInfo), 
            new LobEditPainter(img), false, img);
         blobInfo = new MySqlLobEditorClassInfo(
            "MySqlBlobEdit", typeof(MySqlBlobEdit), typeof(RepositoryItemMySqlBlobEdit), typeof(BlobEditViewInfo), 
            new MySqlLobEditPainter(img), false, img);

         img = ServiceManager.ImageRepository.GetImage(1013);
         clobInfo = new MySqlLobEditorClassInfo(
            "MySqlClobEdit", typeof(MySqlClobEdit), typeof(RepositoryItemMySqlClobEdit), typeof(ClobEditViewInfo), 
            new LobEditPainter(img), false, img);
      }

      public static EditorClassInfo BinaryInfo
      {
         get
         {
            return binaryInfo;
         }
      }

      public static EditorClassInfo BlobInfo
      {
         get 
         {
            return blobInfo; 
         }
      }

      public static EditorClassInfo ClobInfo
      {
         get 
         { 
            return clobInfo; 
         }
      }

      /// <summary>
      /// Each access builds a new repository item, unlike the info properties, which return the
      /// same static instance every time.
      /// </summary>
      internal static RepositoryItemMySqlBinaryEdit BinaryEditItem
      {
         get 
         {
            return new RepositoryItemMySqlBinaryEdit();
         }
      }

      internal static RepositoryItemMySqlBlobEdit BlobEditItem
      {
         get 
         {
            return new RepositoryItemMySqlBlobEdit();
         }
      }

      internal static RepositoryItemMySqlClobEdit ClobEditItem
      {
         get 
         {
            return new RepositoryItemMySqlClobEdit();
         }
      }
   }


   public class MySqlBinaryEditorClassInfo : LobEditorClassInfo
   {
      public MySqlBinaryEditorClassInfo(string name, Type editorType, Type repositoryType, Type viewInfoType, BaseEditPainter painter, bool designTimeVisible, Image image)
         : base(name, editorType, repositoryType, viewInfoType, painter, designTimeVisible, image)
      {
         // The info is created only once, so this one MySqlBinaryData object lives as long as the
         // static binary info.
         LobData = new MySqlBinaryData();
      }
   }

   public class MySqlLobEditorClassInfo : LobEditorClassInfo
   {
      public MySqlLobEditorClassInfo(string name, Type editorType, Type repositoryType, Type viewInfoType, BaseEditPainter painter, bool designTimeVisible, Image image)
         : base(name, editorType, repositoryType, viewInfoType, painter, designTimeVisible, image)
      {
         // binary is true only for MySqlBlobEdit, so the blob info gets a MySqlBlob-backed lob and
         // the clob info a MySqlText-backed one.
         LobData = new MySqlLob(editorType == typeof(MySqlBlobEdit));
      }
   }

   internal class MySqlBinaryEdit : LobEdit
   {
      /// <summary>
      /// Returns the same static info as RepositoryItemMySqlBinaryEdit, keeping the control and its
      /// repository item paired.
      /// </summary>
      protected override EditorClassInfo EditorClassInfo
      {
         get
         {
            return MySqlLobEditInfo.BinaryInfo;
         }
      }
   }

   internal class MySqlBlobEdit : LobEdit
   {
      protected override EditorClassInfo EditorClassInfo
      {
         get
         {
            return MySqlLobEditInfo.BlobInfo;
         }
      }
   }

   internal class MySqlClobEdit : LobEdit
   {
      protected override EditorClassInfo EditorClassInfo
      {
         get
         {
            return MySqlLobEditInfo.ClobInfo;
         }
      }
   }
	#endregion
}
