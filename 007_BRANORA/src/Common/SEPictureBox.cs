/*
 * Extends PictureBox with two image lists, fore and back, each with a selected index that starts
 * at -1, meaning nothing is selected. Setting SelectedImageFore, SelectedImageBack or
 * ImageListBack passes the index to SetImage. SetImage accepts the index only when it lies inside
 * the list, then calls UpdateImage to show that image. NextImage moves an index forward and wraps
 * back to the first image. The colon and dictionary flags exist for the ISEUICommon interface and
 * are only stored and returned here; the dictionary flag starts true, so IsUbraviLia returns false
 * until SetUI changes it.
 */
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;

using BRANORA.Base;
using BRANORA.Common;
using BRANORA.ThreadSafeAccess;

namespace BRANORA.Common
{
    public partial class SEPictureBox : PictureBox, ISEUICommon
    {
        /// <summary>
        /// Marks a list that has no chosen image; every index check treats a value at or below it
        /// as no selection.
        /// </summary>
        private const int NO_SELECTED_IMAGE = -1;

        private bool _displayWithColon = false;
        private bool _ignoreDictionaryText = true;

        /// <summary>
        /// The constructor replaces both lists with empty lists, but the setters can still assign
        /// null, and every image method checks for that before indexing.
        /// </summary>
        private List<Image> _imageListFore = null;
        private List<Image> _imageListBack = null;

        private int _selectedImageFore = NO_SELECTED_IMAGE;
        private int _selectedImageBack = NO_SELECTED_IMAGE;

        private SEPictureBoxThreadSafeAccess _tsAccess = null;

        /// <summary>
        /// A new list assigned here is only stored; the shown image and the fore index stay as they
        /// were.
        /// </summary>
        public List<Image> ImageListFore
        {
            get
            {
                return _imageListFore;
            }

            set
            {
                _imageListFore = value;
            }
        }

        public int SelectedImageFore
        {
            get
            {
                return _selectedImageFore;
            }

            // The field keeps the raw value even when it is out of range, and SetImage then
            // ignores it. For example, a three-image list can hold 5 here while the shown image
            // stays the same.
            set
            {
                _selectedImageFore = value;
                SetImage(_selectedImageFore, true);
                Refresh();
            }
        }

        public List<Image> ImageListBack
        {
            get
            {
                return _imageListBack;
            }

            // After the list is replaced, the current back index is applied to it again. With
            // index 1, a new two-image list shows its second image, while a one-image list changes
            // nothing.
            set
            {
                _imageListBack = value;
                SetImage(_selectedImageBack, false);
                Refresh();
            }
        }

        public int SelectedImageBack
        {
            get
            {
                return _selectedImageBack;
            }

            set
            {
                _selectedImageBack = value;
                SetImage(_selectedImageBack, false);
                Refresh();
            }
        }




        public SEPictureBoxThreadSafeAccess TSAccess
        {
            get
            {
                if (_tsAccess == null)
                {
                    _tsAccess = new SEPictureBoxThreadSafeAccess(this);
                }

                return _tsAccess;
            }
        }
        
        public SEPictureBox()
        {
            InitializeComponent();

            _imageListFore = new List<Image>(0);
            _imageListBack = new List<Image>(0);
        }

        /// <summary>
        /// Moves the chosen list's index forward by one and wraps. With three images, 0 goes to 1,
        /// 1 goes to 2, and 2 goes back to 0; -1 or any out-of-range value also restarts at 0.
        /// Nothing happens for a null or empty list.
        /// </summary>
        private void NextImage(bool isFore)
        {
            List<Image> list = (isFore) ? _imageListFore : _imageListBack;
            int selected = (isFore) ? _selectedImageFore : _selectedImageBack;

            if (list != null && list.Count > 0)
            {
                if (selected > NO_SELECTED_IMAGE && selected < list.Count - 1)
                {
                    if (isFore)
                    {
                        _selectedImageFore++;
                    }
                    else
                    {
                        _selectedImageBack++;
                    }
                }
                else
                {
                    if (isFore)
                    {
                        _selectedImageFore = 0;
                    }
                    else
                    {
                        _selectedImageBack = 0;
                    }
                }

                UpdateImage(isFore);
            }
        }

        /// <summary>
        /// Applies the index only when the list has images and 0 &lt;= index &lt; Count; otherwise
        /// the stored index and the image are left untouched.
        /// </summary>
        private void SetImage(int index, bool isFore)
        {
            List<Image> list = (isFore) ? _imageListFore : _imageListBack;

            if (list != null && list.Count > 0 && index > NO_SELECTED_IMAGE && index < list.Count)
            {
                if (isFore)
                {
                    _selectedImageFore = index;
                }
                else
                {
                    _selectedImageBack = index;
                }

                UpdateImage(isFore);
            }
        }

        /// <summary>
        /// Checks the selection again before indexing, so an out-of-range value never throws. For
        /// either list, the chosen image is assigned to BackgroundImage and the control is redrawn.
        /// </summary>
        private void UpdateImage(bool isFore)
        {
            List<Image> list = (isFore) ? _imageListFore : _imageListBack;
            int selected = (isFore) ? _selectedImageFore : _selectedImageBack;

            if (!(list == null || list.Count < 1 || selected < 0 || selected >= list.Count))
            {
                BackgroundImage = list[(isFore) ? _selectedImageFore : _selectedImageBack];
                Refresh();
            }
        }




        /// <summary>
        /// 콜론 유무, Dictionary 사용 여부를 다시 설정하는 메서드
        /// </summary>
        public void SetUI(bool isAddColon, bool isUbraviLia)
        {
            _displayWithColon = isAddColon;
            _ignoreDictionaryText = !isUbraviLia;
        }

        /// <summary>
        /// 사전 존재 여부를 반환하는 메서드
        /// </summary>
        public bool IsUbraviLia()
        {
            return !_ignoreDictionaryText;
        }

        /// <summary>
        /// 콜론 여부를 반환하는 메서드
        /// </summary>
        public bool IsAddColon()
        {
            return _displayWithColon;
        }
    }
}
