using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Student360Mobile.Interfaces
{
    public interface IMultiMediaPickerService
    {
        /// <summary>
        /// Selected of unknown count of photos invoke callback for every single selected item and the end when clicked on select button will invoke callback with all previous items as IList
        /// </summary>
        /// <returns>Returns list of selected images</returns>
        event EventHandler<Student360Mobile.Helpers.MediaFile> OnMediaPicked;
        event EventHandler<IList<Student360Mobile.Helpers.MediaFile>> OnMediaPickedCompleted;

        Task<IList<Student360Mobile.Helpers.MediaFile>> PickPhotosAsync();


        /// <summary>
        /// Selected of unknown count of videos invoke callback for every single selected item and the end when clicked on select button will invoke callback with all previous items as IList
        /// </summary>
        /// <returns>Returns list of selected videos</returns>
        Task<IList<Student360Mobile.Helpers.MediaFile>> PickVideosAsync();


        void Clean();

    }
}
