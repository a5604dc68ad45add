// Opens a page of the running demo site in Debian's chromium.
const assert = require('node:assert');
const { chromium } = require('playwright-core');

const base = 'http://127.0.0.1:' + (process.env.PORT || 8080);

async function openPage(t, path) {
  const browser = await chromium.launch({
    executablePath: '/usr/bin/chromium',
    args: ['--no-sandbox', '--disable-gpu', '--disable-background-networking', '--disable-component-update',
      '--disable-sync', '--no-first-run'],
  });
  t.after(() => browser.close());
  const page = await browser.newPage();
  const errors = [];
  page.on('pageerror', (error) => errors.push(error.message));
  t.after(() => assert.deepStrictEqual(errors, [], 'the page threw'));
  await page.goto(base + path);
  return page;
}

module.exports = { openPage };
