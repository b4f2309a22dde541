/*
 * Result wrapper that holds a model on success or a message on failure. The model constructor sets
 * Success to true, the string constructor sets it to false, and the empty one leaves it false.
 */
namespace OMS.Models.Shared.Base
{
    public class ErrorResultModel<T>
    {
        public T Model { get; set; }
        public string ErrorMessage { get; set; }
        public bool Success { get; set; }

        public ErrorResultModel()
        {

        }
        public ErrorResultModel(T model)
        {
            Model = model;
            Success = true;
        }

        public ErrorResultModel(string error)
        {
            ErrorMessage = error;
            Success = false;
        }
    }
}
