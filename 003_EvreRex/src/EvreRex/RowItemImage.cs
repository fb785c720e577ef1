/*
 * An image cell that holds an image list and an index into it. Only a change to ImageIndex raises
 * PropertyChanged; replacing the list raises nothing.
 */
namespace EvreRex {
    using System.ComponentModel;

    public class RowItemImage : RowItem {
        // Methods
        public RowItemImage() {
            this.SetDataType(EvreRex.RowItemType.RowItemImage);
        }

        public RowItemImage(TImageList aTImageList, int anImageIndex)
            : this() {
            // Assigns the fields directly, so construction raises no PropertyChanged.
            this.imageList = aTImageList;
            this.imageIndex = anImageIndex;
        }

        // Properties
        public TImageList TImageList {
            get {
                return this.imageList;
            }
            set {
                this.imageList = value;
            }
        }

        public int ImageIndex {
            get {
                return this.imageIndex;
            }
            set {
                this.imageIndex = value;
                this.OnPropertyChanged(this, new PropertyChangedEventArgs(Strings.dy(-1156665091)));
            }
        }

        // Fields
        private int imageIndex;
        private TImageList imageList;
    }

}
