/*
 * Supplies a tree view strategy with one image list cut from an embedded image strip, together
 * with index constants for login status images and a Finished flag that nothing here reads.
 */
using System;
using System.Windows.Forms;
using Framework.UI.baWinControls;

namespace Framework.UI.baWinControls
{
    class baLogInRestoreImageList : TreeViewStrategy.AbstractStrategyImageList
    {
        #region Variablen
        /// <summary>
        /// Built once in the constructor; GetImageList returns this same instance on every call.
        /// </summary>
        private ImageList _imgList;

        public Boolean _finished;

        #endregion Variablen

        #region Öffentliche Methoden

        #region Konstruktoren
        public baLogInRestoreImageList()
        {
            _imgList = new ImageList();
            // AddStrip splits the strip into images of the list's ImageSize, 16 by 16 unless
            // changed, and throws if the strip's height or width does not fit that size.
            _imgList.Images.AddStrip(global::Framework.UI.baWinControls.Properties.Resources.OE014725_StatusListImages);
        }

        #endregion Konstruktoren

        #region Methoden
        public override ImageList GetImageList()
        {
            return _imgList;
        }
        #endregion Methoden

        #endregion Öffentliche Methoden

        #region Eigenschaften
        /// <summary>
        /// Reads and writes the public _finished field directly, so field and property always hold
        /// the same value.
        /// </summary>
        public bool Finished
        {
            get
            {
                return this._finished;
            }
            set
            {
                this._finished = value;
            }
        }

        /// <summary>
        /// Indices into the strip; each _SELECTED constant is its plain counterpart plus 4, e.g.
        /// LOGIN_FAILED 3 and LOGIN_FAILED_SELECTED 7.
        /// </summary>
        public const int baLogInRestoreTreeViewStrategy_LOGIN_REQUESTED = 0;
        public const int baLogInRestoreTreeViewStrategy_LOGIN_SUCCESSFUL = 1;
        public const int baLogInRestoreTreeViewStrategy_LOGIN_NO_RIGHTS = 2;
        public const int baLogInRestoreTreeViewStrategy_LOGIN_FAILED = 3;
        public const int baLogInRestoreTreeViewStrategy_LOGIN_REQUESTED_SELECTED = 4;
        public const int baLogInRestoreTreeViewStrategy_LOGIN_SUCCESSFUL_SELECTED = 5;
        public const int baLogInRestoreTreeViewStrategy_LOGIN_NO_RIGHTS_SELECTED = 6;
        public const int baLogInRestoreTreeViewStrategy_LOGIN_FAILED_SELECTED = 7;


        #endregion
    }
}
