// Sign-in helper, run by PortalWindow on every page it loads; it reads plain input fields and
// buttons only. It posts { omsLogin, kind } messages to the window: "landing" (a Log in / Sign in
// button and no form), "need" (a sign-in form is shown) and "submit" (the user sends the form,
// with what was typed, for Windows Credential Manager). PortalWindow answers "landing" with
// window.__omsLoginOpen() and "need" with window.__omsLoginFill({ user, Password, continue_ }),
// which returns { user, password, filled }: whether each field was found and whether any was filled.
(()=>{
  if(window.__omsLoginFill)return;
  const post=message=>window.chrome?.webview?.postMessage({omsLogin:true,...message});
  const visible=e=>!!e&&!e.disabled&&e.getClientRects().length>0;
  const text=e=>(e.innerText||e.value||'').trim();
  const inputs=()=>[...document.querySelectorAll('input')].filter(visible);
  const passwordField=()=>inputs().find(e=>e.type==='password');
  const userField=()=>inputs().find(e=>/^(email|text|tel)$/i.test(e.type)&&
    /user|email|login|mobile|phone/i.test([e.name,e.id,e.placeholder,e.autocomplete,e.getAttribute('aria-label')].join(' ')));
  const buttons=()=>[...document.querySelectorAll('button,input[type=submit],a,[role=button]')].filter(visible);
  const formButton=()=>buttons().find(b=>b.tagName!=='A'&&/^(log\s?in|sign\s?in|next|continue|submit)$/i.test(text(b)));
  const landingButton=()=>buttons().find(b=>/^(log\s?in|sign\s?in)$/i.test(text(b)));
  // A password field, or a user field with a Next-like button on a page of at most two fields (a
  // first sign-in step, not an order page's filters).
  const form=()=>{const password=passwordField(),user=userField();return password||(user&&inputs().length<=2&&formButton())?{user,password}:null;};
  const set=(input,value)=>{
    input.focus();
    const setter=Object.getOwnPropertyDescriptor(HTMLInputElement.prototype,'value')?.set;
    if(setter)setter.call(input,value);else input.value=value;
    input.dispatchEvent(new Event('input',{bubbles:true}));
    input.dispatchEvent(new Event('change',{bubbles:true}));
  };
  window.__omsLoginOpen=()=>{const button=landingButton();if(button)button.click();return !!button;};
  window.__omsLoginFill=o=>{
    const {user,password}=form()||{};
    let filled=false;
    if(user&&o.user){set(user,o.user);filled=true;}
    if(password&&o.Password){set(password,o.Password);filled=true;}
    // The form's own script may enable its button only after the input events, so it is clicked a moment later.
    if(filled&&o.continue_)setTimeout(()=>formButton()?.click(),300);
    return {user:!!user,password:!!password,filled};
  };
  // What the user sends: the form's submit, a click on its button, or Enter in one of its fields.
  const sent=()=>{const f=form();if(f)post({kind:'submit',user:f.user?.value||'',password:f.password?.value||''});};
  document.addEventListener('submit',sent,true);
  document.addEventListener('click',e=>{const b=e.target.closest?.('button,input[type=submit],[role=button]');if(b&&b===formButton())sent();},true);
  document.addEventListener('keydown',e=>{if(e.key==='Enter'&&(e.target===userField()||e.target===passwordField()))sent();},true);
  // Each step is reported once per page: the landing button, the user step and the password step.
  const reported=new Set();
  const report=kind=>{if(!reported.has(kind)){reported.add(kind);post({kind:kind==='landing'?'landing':'need'});}};
  const check=()=>{const f=form();if(f)report(f.password?'need-password':'need-user');else if(landingButton())report('landing');};
  let pending=0;
  new MutationObserver(()=>{if(!pending)pending=setTimeout(()=>{pending=0;check();},500);}).observe(document.documentElement,{childList:true,subtree:true});
  check();
})();
