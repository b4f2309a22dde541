/*
 * Wraps a QuestionModel for editing: Question and Index read straight from the model, and their
 * setters write through to it while raising change notifications.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared;
using OMS.Navigation;
using OMS.View.Core.UserControls.Base;

namespace OMS.ViewModels
{
    public class QuestionEditViewModel : NotificationObject<QuestionModel>
    {
        public string Question
        {
            get { return Model.Question; }
            set { SetProperty(() => Question, () => Model.Question, Model, value); }
        }

        public int? Index
        {
            get { return Model.Index; }
            set { SetProperty(() => Index, () => Model.Index, Model, value); }
        }
    }
}
