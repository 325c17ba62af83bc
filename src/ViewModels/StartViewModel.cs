/*
 * An empty view model with no state or behaviour.
 */
namespace OblaVik.ViewModels
{
   public   class StartViewModel
    {
       
        public StartViewModel()
       {        
       }
       
    }
}
