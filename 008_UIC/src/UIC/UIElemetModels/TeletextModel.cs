using ProgDvbCommon;
using BaseEngine;

namespace UIC.UIElemetModels
{
}
