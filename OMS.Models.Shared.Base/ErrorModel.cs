/*
 * Wraps a model with a success flag. Only the model constructor sets IsSuccess to true; the empty
 * constructor leaves it false.
 */
namespace OMS.Models.Shared.Base
{
    public class ErrorModel<T>
    {
        public ErrorModel()
        {

        }
        public ErrorModel(T model)
        {
            Model = model;
            IsSuccess = true;
        }

        public T Model { get; set; }
        public bool IsSuccess { get; set; }
        public string ErrorMessage { get; set; }
    }
}
