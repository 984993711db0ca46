using BaseEngine;

namespace UIC.UIElemetModels
{
}
