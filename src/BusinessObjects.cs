/*
 * Groups four nested enums used elsewhere by the controls: data event kinds, relation kinds, item
 * kinds and detail binding modes; the outer class holds nothing else.
 */
namespace Framework.UI.baWinControls
{
	public class BusinessObjects {

		public enum Events{
			Insert,
			Delete,
			Update,
			CancelUpdate,
		}

		public enum Relations{
			None,
			Base,
			CheckConstraints,
			Children,
			ForeignKey,
			UniqueConstraint,
			Parent,
			BackupData
		}

		public enum ItemTypes{
			MainEntity,
			SubEntity,
			EditList,
			DataPane,
			EventInfo,
			Command,
			Check,
			ForeignKey,
			Parent,
			Unique,
			Resource
		}

		public enum DetailBindingModes{
			FormDetail,
			Blocked,
			InitialDetail,
			GridDetail,
			NoBinding,
			None
		}
	}
}
