/*
 * Exposes one error message string for binding; each assignment goes through BaseVM's SetProperty
 * and then OnPropertyChanged.
 */
namespace JALVORO.PL.ViewModels
{
    public class MainDescriptionVM : BaseVM
    {
        #region 바인딩 변수
        //바인딩 변수
        private string _errMassege;
        #endregion



        #region 바인딩 속성
        //바인딩 속성

        //옵션에 대한 설명
        public string ErrMassege
        {
            // Returns null until a value is first assigned, since the constructor leaves the field
            // unset.
            get => _errMassege;
            set { SetProperty(ref _errMassege, value); OnPropertyChanged(); }
        }
        #endregion



        //생성자
        public MainDescriptionVM()
        {
        }
    }
}
